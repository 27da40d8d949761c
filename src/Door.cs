/*
 * Opens a door when the player walks into it from the side they are heading toward, but only while
 * a line is playing. Opening fires the animator trigger and plays the open sound twice, a second
 * apart. After two seconds it fades in the third child's sprite. LineStart cancels any running
 * fade and hides that sprite again.
 */
using System.Collections;
using UnityEngine;

public class Door : MonoBehaviour
{
    bool isLinePlaying;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && isLinePlaying)
        {
            // && binds tighter than ||. The check passes when the player moves left with the door
            // to their left, or moves right with the door to their right.
            if(GameManager.instance.playerController.isLeftMove && transform.position.x < GameManager.instance.playerController.transform.position.x ||
                !GameManager.instance.playerController.isLeftMove && transform.position.x > GameManager.instance.playerController.transform.position.x)
            {
                GetComponent<Animator>().SetTrigger("DoorTrigger");

                SoundManager.instance.Play("open");

                // Invoke finds the method by name, so renaming OpenSoundPlay silently drops the
                // second sound.
                Invoke("OpenSoundPlay", 1f);

                StartCoroutine(AlphaCoroutine());
            }
        }
    }

    public void OpenSoundPlay() {
        SoundManager.instance.Play("open");
    }

    public void LineStart()
    {
        StopAllCoroutines();
        isLinePlaying = true;
        SpriteRenderer sr = transform.GetChild(2).GetComponent<SpriteRenderer>();
        sr.color = new Color(0.349f, 0.423f, 0.298f, 0f);
    }

    public void LineEnd()
    {
        isLinePlaying = false;
    }

    private IEnumerator AlphaCoroutine()
    {
        yield return new WaitForSeconds(2f);

        var sr = transform.GetChild(2).GetComponent<SpriteRenderer>();
        Color color = new Color(0.349f, 0.423f, 0.298f, 0f);

        float t = 0f;
        // Alpha follows elapsed time, so the fade lasts about one second.
        while(t < 1f)
        {
            t += Time.deltaTime;
            color.a = t;
            sr.color = color;
            yield return null;
        }
    }
}
