/*
 * A cannon that fires pooled bullets from Start onward with no end, showing the shot sprite for
 * 0.2 s after each shot. The missile sound plays only between LineStart and LineEnd.
 */
using System.Collections;
using UnityEngine;


public class Shooting : MonoBehaviour
{
    public Sprite spriteCannonNormal;
    public Sprite spriteCannonShot;

    public float delatyTime = 0.5f;

    public int setCount = 3;

    private SpriteRenderer spriteRenderer;

    bool isLinePlaying;
    void Start()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        StartCoroutine(BulletCoroutine());
    }
    IEnumerator BulletCoroutine()
    {
        int count = 0;

        while (true)
        {
            // Every setCount shots the wait doubles. With setCount 3 and 0.5 s, shots come after
            // waits of 1, 0.5 and 0.5 s, then 1 s again.
            yield return new WaitForSeconds(count % setCount == 0 ? delatyTime * 2 : delatyTime);

            Transform obj = PoolManager.instance.ActivateObject("Bullet", transform.position + (transform.forward * 0.05f) + (transform.right * 0.03f));
            obj.LookAt(transform.position + (transform.forward * 2f) + (transform.right * 0.03f));

            if(isLinePlaying)
            {
                SoundManager.instance.Play("missile");
            }
            

            spriteRenderer.sprite = spriteCannonShot;
            Invoke("ResetSprite", 0.2f);
            count++;
        }
    }

    private void ResetSprite()
    {
        spriteRenderer.sprite = spriteCannonNormal;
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
