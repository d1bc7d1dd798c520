using UnityEngine;

/// <summary>
/// The aiming line.
/// </summary>
public class LineController : MonoBehaviour
{
    [SerializeField]
    private LineRenderer lineRenderer;

    public void ResetLine()
    {
        lineRenderer.positionCount = 0;
    }
}
