/*
 * An obstacle that spins about z at rotationAngle degrees per second from a startDelay degree
 * offset; clockwise negates both values.
 */
using UnityEngine;


public class RotationObstacle : Obstacle
{
    public bool isClockwise;
    public float startDelay;
    private float angle;
    public float rotationAngle = 5f;

    protected override void Start()
    {
        base.Start();
        angle += startDelay;

        if(isClockwise)
        {
            angle *= -1f;
            rotationAngle *= -1f;
        }
    }

    private void Update()
    {
        angle += rotationAngle * Time.deltaTime;

        transform.localRotation = Quaternion.Euler(0f, 0f, angle);
    }
}
