/*
 * Lays out the vertical stack of Line objects and controls which of them are blanked out. Awake
 * restacks the child lines downward by their heights, Start blanks the lines up to GameManager's
 * lineDownCount and repeats that on every game start, and MakeMap can instead spawn lines from the
 * prefabs below startPositionY.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapController : MonoBehaviour
{
	[Header("Prefab")]
    public GameObject[] prefLine;
    public List<Line> listLine;

	[Header("Variable")]
    public int lineCount = 100;
	public float startPositionY = 10.82f;

	private void Awake()
	{
		Line[] lines = GetComponentsInChildren<Line>();
		listLine = new List<Line>(lines);
		lineCount = listLine.Count;

		// Each following line moves down by its own height from the line above: with the first at
		// y 0 and heights 2 and 3 for the next two, they land at -2 and -5.
		float posY = listLine[0].transform.localPosition.y;
		for(int i=1; i<listLine.Count; ++i)
		{
			Vector3 originPos = listLine[i].transform.localPosition;
			posY -= listLine[i].height;
			originPos.y = posY;
			listLine[i].transform.localPosition = originPos;
		}
	}

    private void Start()
	{
		SetBlindAlpha(GameManager.instance.lineDownCount);
		GameManager.instance.eventGameStart += ResetBlindAlpha;
    }

	public void MakeMap()
	{
		for(int i=0; i<lineCount; ++i)
		{
			Vector3 pos = new Vector3(0 == i % 2 ? -0.2f : 0.2f, startPositionY, 0f);
			GameObject go = Instantiate(prefLine[(int)Mathf.Repeat(i, prefLine.Length)], pos, Quaternion.identity, transform);
			Line line = go.GetComponent<Line>();

			startPositionY -= line.height;

			listLine.Add(line);
		}
	}

	public void SetBlindAlpha(int count)
	{
		for(int i=0; i<=count; ++i)
		{
			listLine[i].SetAlpha(0f);
		}
	}

	/// <summary>
	/// Every line goes back to 0.8 first, so lines blanked by a larger earlier count show again.
	/// </summary>
	public void ResetBlindAlpha()
	{
		for(int i=0; i<listLine.Count; ++i)
		{
			listLine[i].SetAlpha(0.8f);
		}

		SetBlindAlpha(GameManager.instance.lineDownCount);
	}
}
