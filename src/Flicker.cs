/*
 * Obstacle that, after startDelayTime, switches its inherited collider col and its child sprite
 * together, changing them every time seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flicker : Obstacle
{
    SpriteRenderer spriteRenderer;
    bool isOn = false;
    public float startDelayTime;
    public float time = .5f;

    protected override void Start() {
        base.Start();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        StartCoroutine(FlickerCoroutine());
    }

    private IEnumerator FlickerCoroutine() {
        yield return new WaitForSeconds(startDelayTime);
        while (true) {
            // isOn starts false, so the first step hides the obstacle and turns collision off.
            // After that it alternates off and on with no end.
            col.enabled = isOn;
            spriteRenderer.enabled = isOn;
            isOn = !isOn;
            yield return new WaitForSeconds(time);
        }
    }
}
