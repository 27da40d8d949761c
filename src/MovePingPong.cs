/*
 * Swings an obstacle back and forth along X or Y from the spot it held at Start, and freezes it
 * between game end and the next game start. The offset is a PingPong of a phase that grows each
 * frame. Free movers get a random starting phase, which puts them out of step with each other.
 * Obstacles with isMoveOnlyLinePlaying set stay still until Obstacle.LineStart marks their line as
 * playing. On the X axis, an underline is spawned once beneath the travel range.
 */
using System;
using UnityEngine;

public class MovePingPong : Obstacle
{
	[Header("Underline")]
    public bool isCreateUnderline = true;
    public GameObject underLine;
    public Sprite lightSpike;

	[Header("Variable")]
    public bool isMoveOnlyLinePlaying;
    public float distance = 1f;
	public float moveSpeed = 0.3f;
    public PingPongAxis axis;
    private bool isPlaying = true;
	private Vector3 originPos;
	private float addPosition;

	protected override void Start()
	{
		base.Start();
		originPos = transform.position;

		if(!isMoveOnlyLinePlaying)
		{
			// The range 0 to twice the distance covers one full PingPong period, so the swing can
			// start at any point and in either direction.
			addPosition = UnityEngine.Random.Range(0f, distance * 2f);
		}

		SetUnderLine();

		GameManager.instance.eventGameStart += GameStart;
		GameManager.instance.eventGameEnd += GameEnd;
	}

	private void Update()
	{
		if(isPlaying)
		{
			if (isMoveOnlyLinePlaying == true && isLinePlaying == false)
			{
				return;
			}

			addPosition += moveSpeed * Time.deltaTime;
			// The result stays within 0 to distance: with distance 1, a phase of 1.3 gives 0.7 on
			// the way back.
			float pos = Mathf.PingPong(addPosition, distance);

			switch (axis)
			{
				case PingPongAxis.X:
					// The offset is always applied to the stored origin, not the current position,
					// and z is forced to 0.
					transform.position = new Vector3(originPos.x + pos, originPos.y, 0);
					break;

				case PingPongAxis.Y:
					transform.position = new Vector3(originPos.x, originPos.y + pos, 0);
					break;
			}
		}
	}

	public void GameStart()
	{
		isPlaying = true;
		// As at the first start, only free-moving obstacles take a random phase.
		addPosition = isMoveOnlyLinePlaying ? 0f : UnityEngine.Random.Range(0f, distance * 2f);
	}

	public void GameEnd()
	{
		isPlaying = false;
	}

	public void SetUnderLine()
	{
		if(isCreateUnderline && PingPongAxis.X == axis && distance > 0f)
		{
			// The underline is centred on the travel range, which runs from the origin x to origin
			// x plus distance. It sits just below the obstacle at z -1, and its width scale grows
			// with distance: a distance of 2 gives 6.6.
			Vector3 pos = new Vector3(transform.position.x + distance * 0.5f, transform.position.y - 0.007f, -1f);
			GameObject go = Instantiate(underLine, pos, Quaternion.identity, transform.parent);
			go.transform.localScale = new Vector3(distance * (distance > 1f ? 3.3f : 3.55f), 0.06f, 1f);
			GetComponentInChildren<SpriteRenderer>().sprite = lightSpike;
		}
	}
}

public enum PingPongAxis
{
	X,
	Y
}
