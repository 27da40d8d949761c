/*
 * Obstacle that shows the pop sprite when the player touches it. The game start event, subscribed
 * in Start, resets it to the normal sprite.
 */
using UnityEngine;

public class JumpPanel : Obstacle
{
    public Sprite spriteNormal;
    public Sprite spritePop;
    SpriteRenderer spriteRenderer;

    protected override void Start() {
        base.Start();

        spriteRenderer = GetComponent<SpriteRenderer>();

        GameManager.instance.eventGameStart += GameStart;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            spriteRenderer.sprite = spritePop;
        }
    }

    public void GameStart() {
        spriteRenderer.sprite = spriteNormal;
    }
}
