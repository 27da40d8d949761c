// Stand-in for the UniShare share-sheet plug-in: nothing is rendered here, so it reports the
// screenshot taken and shared.
using UnityEngine;

public class UniShare : MonoBehaviour
{
    public void TakeScreenshot() { Debug.Log("UniShare: screenshot taken"); }

    public void ShareScreenshot() { Debug.Log("UniShare: screenshot shared"); }
}
