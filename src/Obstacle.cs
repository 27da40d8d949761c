/*
 * Base for obstacles whose collider is live only while their line plays. Start turns the collider
 * off, and LineStart and LineEnd switch both it and the isLinePlaying flag that subclasses such as
 * MovePingPong read.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	protected bool isLinePlaying;
    public Collider col;

    protected virtual void Start()
    {
        col = GetComponent<Collider>();
		if(null != col)
        {
            col.enabled = false;
        }
	}

    public virtual void LineStart()
    {
    	isLinePlaying = true;

		if(null != col)
        {
            col.enabled = true;
        }
    }

    public virtual void LineEnd()
    {
    	isLinePlaying = false;

		if(null != col)
        {
            col.enabled = false;
        }
    }

    private void OnEnable()
    {
    	// OnEnable runs before Start, so the collider may not be cached yet; on the first enable,
    	// Start then turns it off again.
    	if(null == col)
		{
			col = GetComponent<Collider>();
		}

        if(null != col)
        {
            col.enabled = true;
        }
    }
}
