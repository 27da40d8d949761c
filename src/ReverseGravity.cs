/*
 * A trigger zone that flips gravity once when the player enters, disables its own collider, and
 * turns the collider back on at each game start.
 */
using UnityEngine;


public class ReverseGravity : MonoBehaviour
{
    Collider col;

    void Start()
    {
        col = GetComponent<Collider>();
        GameManager.instance.eventGameStart += TriggerON;
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            GameManager.instance.playerController.ReverseGravity();
            col.enabled = false;
        }
    }
    public void TriggerON()
    {
        col.enabled = true;
    }
}
