/*
 * An asset for one SKU, holding a name, index and availability set in the inspector and read
 * through getters. SetAvailable can only turn availability on, and this class has no way to set it
 * back to false.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SKUData", menuName = "LanleNia/SKU", order = 1)]
public class SKUData : ScriptableObject
{
    [SerializeField] string name;
    [SerializeField] int index;
    [SerializeField] bool available;

    public string GetName()
    {
        return name;
    }

    public int GetIndex()
    {
        return index;
    }

    public bool isAvailable()
    {
        return available;
    }

    public void SetAvailable()
    {
        available = true;
    }
}
