using System.Collections.Generic;

/// <summary>
/// The items (coins) of a level; the gate opens once the player has taken as many as there are.
/// </summary>
public class ItemCtrl : IController
{
    public List<Item> ItemList = new List<Item>();

    public void AddItem(Item item)
    {
        if (!ItemList.Contains(item))
        {
            ItemList.Add(item);
        }
    }

    /// <summary> The items come in with the map (AddItem); nothing more to start. </summary>
    public void OnLine()
    {
    }

    public void OffLine()
    {
        for (int i = 0; i < ItemList.Count; i++)
        {
            UnityEngine.Object.Destroy(ItemList[i].gameObject);
        }
        ItemList.Clear();
    }
}
