/*
 * Beam that points straight down for up to one unit and is drawn with a LineRenderer from its
 * position to the first hit. While a line plays, it ends the game if that hit is the player and
 * the player is not skipping. Otherwise it keeps the beam's end on the hit point.
 */
using UnityEngine;

public class Lazer : MonoBehaviour
{
    public LineRenderer lineRenderer;

    bool isLinePlaying;

    private void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();

        Ray ray = new Ray(transform.position, Vector3.down);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1f))
        {
            lineRenderer.SetPosition(0, transform.position);
            lineRenderer.SetPosition(1, hit.point);

            Debug.DrawLine(transform.position, hit.point, Color.red, 100f);
        }
    }

    private void Update()
    {
        if (isLinePlaying)
        {
            Ray ray = new Ray(transform.position, Vector3.down);
            RaycastHit hit;
            // If nothing lies within one unit, the beam keeps its last endpoints. On a frame where
            // the player is hit, the beam is not redrawn.
            if (Physics.Raycast(ray, out hit, 1f))
            {
                if (hit.collider.gameObject.CompareTag("Player") && !GameManager.instance.playerController.isSkipping)
                {
                    GameManager.instance.GameEnd();
                }
                else
                {
                    lineRenderer.SetPosition(0, transform.position);
                    lineRenderer.SetPosition(1, hit.point);
                }
            }
        }
    }

    public void LineStart()
    {
        isLinePlaying = true;
    }

    public void LineEnd()
    {
        isLinePlaying = false;
    }
}
