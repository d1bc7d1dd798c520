using UnityEngine;

/// <summary>
/// Holds the ball materials. A ball's colour is the colour of one of them.
/// </summary>
public class MaterialController : MonoBehaviour
{
    [SerializeField]
    private Material[] materials;

    public static MaterialController Instance;

    private void Awake()
    {
        Instance = this;
    }

    public Color GetRandomColor()
    {
        return materials[Random.Range(0, materials.Length)].color;
    }

    public Material GetMaterialFromColor(Color color)
    {
        return System.Array.Find(materials, material => material.color == color);
    }
}
