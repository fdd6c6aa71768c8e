/*
 * Fills one shared perk header and description panel whenever this UI item is selected or hovered.
 * Start finds the two Text objects by scene name, plus the SinglePlayer, NetworkManager and XP
 * system instances. UpdateText takes the selected character from SinglePlayer when present,
 * otherwise from NetworkManager. It then shows either an equipped perk slot or an entry from the
 * character's perk list, as chosen by the equipped flag and index.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OB3DPerkHighlight : MonoBehaviour, ISelectHandler, IPointerEnterHandler
{
    private Text header;
    private Text description;
    /// <summary>
    /// Slot in the equipped-perks array when equipped is true, otherwise position in the
    /// character's perk list.
    /// </summary>
    public int index;
    public bool equipped;
    private OB3DXPSystem xpSystem;

    private SinglePlayer sp;
    private NetworkManager nm;
    // Start is called before the first frame update
    void Start()
    {
        // Either may be absent from the scene, and UpdateText uses whichever one is found,
        // SinglePlayer first.
        sp = FindObjectOfType<SinglePlayer>();
        nm = FindObjectOfType<NetworkManager>();

        header = GameObject.Find("XP PK Description Header").GetComponent<Text>();
        description = GameObject.Find("XP PK Description Actual").GetComponent<Text>();
        xpSystem = FindObjectOfType<OB3DXPSystem>();
    }

    public void OnSelect(BaseEventData eventData)
    {
        UpdateText();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        UpdateText();
    }

    public void UpdateText()
    {
        // Does nothing if Start has not run or its lookups found nothing.
        if(description == null || xpSystem == null)
            return;

        // Clearing first means any early return below leaves the panel blank rather than showing
        // the previously hovered perk.
        header.text = string.Empty;
        description.text = string.Empty;

        if(sp != null)
        {
            int[] equippedPerks = xpSystem.playerStats.GetEquippedPerks(sp.selectedXPCharacter);
            int[] perkList = xpSystem.GetPerkList(sp.selectedXPCharacter);

            if (description == null || xpSystem == null || equippedPerks == null || perkList == null) return;

            if (equipped)
            {
                // A value of -1 marks an empty equipped slot, so the panel stays blank.
                if (equippedPerks[index] == -1 || xpSystem.perk[equippedPerks[index]] == null) return;

                header.text = xpSystem.perk[equippedPerks[index]].name;
                description.text = xpSystem.perk[equippedPerks[index]].description;
            }
            else
            {
                // Unequipped entries get an orange name and a line with cost and required level,
                // e.g. "Cost: 3 Required Level: 5".
                header.text = "<color=orange>" + xpSystem.perk[perkList[index]].name + "</color>";
                description.text = xpSystem.perk[perkList[index]].description;
                description.text += "\n<color=yellow>Cost:</color> " + xpSystem.perk[perkList[index]].cost + " <color=yellow>Required Level:</color> " + xpSystem.perk[perkList[index]].level;
            }
        }
        else if(nm != null)
        {
            int[] equippedPerks = xpSystem.playerStats.GetEquippedPerks(nm.selectedXPCharacter);
            int[] perkList = xpSystem.GetPerkList(nm.selectedXPCharacter);

            if (description == null || xpSystem == null || equippedPerks == null || perkList == null) return;

            if (equipped)
            {
                if (equippedPerks[index] == -1 || xpSystem.perk[equippedPerks[index]] == null) return;

                header.text = xpSystem.perk[equippedPerks[index]].name;
                description.text = xpSystem.perk[equippedPerks[index]].description;
            }
            else
            {
                header.text = "<color=orange>" + xpSystem.perk[perkList[index]].name + "</color>";
                description.text = xpSystem.perk[perkList[index]].description;
                description.text += "\n<color=yellow>Cost:</color> " + xpSystem.perk[perkList[index]].cost + " <color=yellow>Required Level:</color> " + xpSystem.perk[perkList[index]].level;
            }
        }
    }
}
