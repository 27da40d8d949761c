/*
 * Sets the camera's position and orthographic size from GameManager's lineDownCount, scaled by a
 * screen-aspect factor, resolutionT. Below ten lines, Update eases the camera toward a zoomed,
 * clamped spot near the player. From ten lines on, SetOrthoSize moves it to a fixed full view and
 * turns on PerfectPixelCamera. Follow runs a timed zoom-in and shake on the player, with
 * isFollowing off so Update does not fight it, and sets isFollowing again at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GGEZ;

public class FollowCamera : MonoBehaviour
{
    public Transform player;
    public Camera camera;

    public Vector3 originPos;
    public float originOrthoSize;
    public bool isFollowing;

    float sizeLerp;

    public readonly float targetOrthoSize = 1f;
    readonly float tutorialOrthoSize = 5f;

    float resolutionT;
    float resolutionOffsetX;

    void Start()
    {
        camera = GetComponent<Camera>();

        // Comes only from height over width. Mathf.Lerp clamps its t, so any resolutionT outside
        // 0..1 leaves the sizes below at their end values.
        resolutionT = ((float)Screen.height / Screen.width/ 2.16533f - 0.82101f) * 5.586904f;

        originOrthoSize = Mathf.Lerp(10f, 12.1f, resolutionT);
        sizeLerp = Mathf.Lerp(3.88f, 4.2f, resolutionT);

        if (GameManager.instance.lineDownCount < 10) {
            isFollowing = true;
            // Each line counts for a tenth. At lineDownCount 5 with originOrthoSize 10, the size
            // is Lerp(3, 10, 0.5) = 6.5 and y is 5.13.
            camera.orthographicSize = Mathf.Lerp(3f, originOrthoSize, GameManager.instance.lineDownCount * 0.1f);

            Vector3 pos = player.position;
            resolutionOffsetX = Mathf.Lerp(0.39f, 0.42f, resolutionT) * GameManager.instance.lineDownCount;
            // The allowed x range narrows as lines grow. With resolutionT 0 and 5 lines, the
            // offset is 1.95, so x is held within -1.93..1.93.
            pos.x = Mathf.Clamp(pos.x, -sizeLerp + resolutionOffsetX, sizeLerp - resolutionOffsetX);
            pos.y = Mathf.Lerp(9.12f, 1.14f, GameManager.instance.lineDownCount * 0.1f);
            pos.z = -10;
            transform.position = pos;
        }
        else {
            camera.orthographicSize = Mathf.Lerp(10f, 12.2f, resolutionT);
            GetComponent<PerfectPixelCamera>().enabled = true;
        }          
    }

    private void Update()
    {
        if (isFollowing)
        {
            float pos_s = Mathf.Lerp(3f, originOrthoSize, GameManager.instance.lineDownCount * 0.1f);
            // Moves a share of the remaining gap each frame, not a fixed step, so the camera eases
            // in and slows near the target.
            camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, pos_s, Time.deltaTime * 6f);

            Vector3 pos = player.position;
            resolutionOffsetX = Mathf.Lerp(0.39f, 0.42f, resolutionT) * GameManager.instance.lineDownCount;
            pos.x = Mathf.Clamp(pos.x, -sizeLerp + resolutionOffsetX, sizeLerp - resolutionOffsetX);
            pos.y = Mathf.Lerp(9.12f, 1.14f, GameManager.instance.lineDownCount * 0.1f);
            pos.z = -10;

            transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * 6f);

            // Checked after the move, so the frame that reaches ten lines still eases once. From
            // then on Update leaves the camera to SetOrthoSize.
            if (GameManager.instance.lineDownCount >= 10)
            {
                isFollowing = false;
            }
        }
    }

    public void SetOrthoSize()
    {
        if(GameManager.instance.lineDownCount >= 10)
        {
            isFollowing = false;

            StartCoroutine(SetOriginPosAndOrthosize());
        }
    }

    public void Follow() {
        StartCoroutine(FollowCoroutine());
    }

    private IEnumerator SetOriginPosAndOrthosize()
    {
        var t = 0f;
        Vector3 pos = new Vector3(0, 1.14f, -10);

        while (t < 1f)
        {
            t += Time.deltaTime;
            // Lerps from the current value with a rising t, so each frame's step grows. The values
            // after the loop then snap it exactly.
            transform.position = Vector3.Lerp(transform.position, pos, t);
            camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, originOrthoSize, t);
            yield return null;
        }

        transform.position = pos;
        camera.orthographicSize = originOrthoSize;
        GetComponent<PerfectPixelCamera>().enabled = true;
    }

    private IEnumerator FollowCoroutine() {
        originPos = transform.position;
        float t = 0;
        float beforeOrthosize = camera.orthographicSize;
        isFollowing = false;
        Vector3 pos;

        while (t < 0.25f) {
            t += Time.deltaTime;
            // Zooms past the target to 0.5 over 0.25 s, and the next phase eases back out to 1,
            // giving a short punch-in.
            camera.orthographicSize = Mathf.Lerp(beforeOrthosize, targetOrthoSize - 0.5f, t * 4);
            pos = player.position;
            pos.z = -10;
            transform.position = Vector3.Lerp(originPos, pos, t * 4);
            yield return null;
        }

        t = 0;
        var oldSize = camera.orthographicSize;
        while (t < 0.2f) {
            t += Time.deltaTime;
            camera.orthographicSize = Mathf.Lerp(oldSize, targetOrthoSize, t * 5);
            pos = player.position;
            pos.z = -10;
            transform.position = pos;
            yield return null;
        }

        camera.orthographicSize = targetOrthoSize;
        t = 0;
        while (t < 2.85f) {
            t += Time.deltaTime;
            pos = player.position;
            pos.z = -10;
            // Shakes around the player each frame by up to 0.02 on x and y, for 2.85 s.
            transform.position = pos + new Vector3(Random.Range(-0.02f, 0.02f), Random.Range(-0.02f, 0.02f), 0);
            yield return null;
        }

        t = 0;
        pos = transform.position;
        // From ten lines on, where the whole map is in view, it zooms back to the size and
        // position saved at the start.
        if(GameManager.instance.lineDownCount >= 10) {
            while (t < 0.5f) {
                t += Time.deltaTime;
                camera.orthographicSize = Mathf.Lerp(targetOrthoSize, beforeOrthosize, t * 2);
                transform.position = Vector3.Lerp(pos, originPos, t * 2);
                yield return null;
            }

            camera.orthographicSize = beforeOrthosize;
            transform.position = originPos;
        }
        // Update resumes following only below ten lines; from ten on the view stays where it was.
        isFollowing = GameManager.instance.lineDownCount < 10;
    }
}
