/*
 * Drops a linked object onto the ground the first time the player enters this trigger, and puts it
 * back when a game starts. Start finds the landing point with a short ray and subscribes the reset
 * to the game start event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropObject : MonoBehaviour
{
    [Header("Link")]
    public Transform dropObject;

    public float dropHeight;
    bool isDroped;

    Vector3 originDropObjectPos;
    Vector3 targetDropObjectPos;

    readonly float targetHeight = 0.0419f;

    void Start()
    {
        originDropObjectPos = dropObject.position;

        Ray ray = new Ray(dropObject.position, dropObject.up);
        RaycastHit hit;
        // Casts up to one unit along the object's up axis and hits only the Ground layer. The
        // object lands 0.015 above the hit point.
        if (Physics.Raycast(ray, out hit, 1f, 1 << LayerMask.NameToLayer("Ground"))) {
            targetDropObjectPos = hit.point + Vector3.up * 0.015f;
        }

        Debug.DrawLine(originDropObjectPos, targetDropObjectPos, Color.red, 100f);

        GameManager.instance.eventGameStart += GameStart;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isDroped && other.CompareTag("Player"))
        {
            StartCoroutine(Drop());
        }
    }

    public void GameStart() {
        isDroped = false;
        dropObject.position = originDropObjectPos;
    }

    private IEnumerator Drop()
    {
        // Set before the first frame, so further trigger entries cannot start a second drop until
        // GameStart clears it.
        isDroped = true;

        float t = 0f;
        while (t < 0.25f)
        {
            t += Time.deltaTime;
            // t * 4 maps the 0.25 second window onto 0..1. At t = 0.1 the object is 40% of the way
            // down.
            dropObject.position = Vector3.Lerp(originDropObjectPos, targetDropObjectPos, t * 4f);
            yield return null;
        }
        dropObject.position = targetDropObjectPos;
    }
}
