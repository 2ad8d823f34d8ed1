/*
 * One cell of a loot grid. SetItem fills the icon, the count and, for items with durability, a
 * bar, and it keeps the cell's index. A value change sends that index back to
 * panelLoot.CheckSlots, and SetOn or SetOff set the toggle and the Selected highlight together.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootItemIconTemplate : MonoBehaviour
{
    int position;
    public bool IsOn = false;
    public GameObject Selected;

    public Image Icon;
    public Text Count;
    public Slider Durability;
    public PanelLoot panelLoot;

    public void OnValueChange()
    {
        panelLoot.CheckSlots(position);
    }

    public void SetOn()
    {
        // The chained assignment keeps IsOn and the Toggle's isOn equal.
        IsOn = GetComponent<Toggle>().isOn = true;
        Selected.SetActive(IsOn);
    }

    public void SetOff()
    {
        IsOn = GetComponent<Toggle>().isOn = false;
        Selected.SetActive(IsOn);
    }

    public void SetItem(Sprite icon, float durability, float maxDurability, int count, int pos)
    {
        position = pos;

        Icon.sprite = icon;
        // Only a positive durability turns the bar on, set to a fraction: 30 of 120 gives 0.25.
        if (durability > 0)
        {
            Durability.gameObject.SetActive(true);
            Durability.value = durability / maxDurability;
        }

        Count.text = count.ToString();
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
