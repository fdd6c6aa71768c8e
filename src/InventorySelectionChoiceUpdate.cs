/*
 * Shows a description for one inventory choice when the pointer enters it or UI navigation selects
 * it. Both event handlers call UpdateSelection, which looks up a Text component by object name on
 * every call, clears it, and then writes the string chosen by the id field. Ids 0 to 24 and 99
 * have a description. Any other id leaves the text empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventorySelectionChoiceUpdate : MonoBehaviour, ISelectHandler, IPointerEnterHandler
{
    /// <summary>
    /// Public, so each choice element can carry its own value. It picks the switch case in
    /// UpdateSelection.
    /// </summary>
    public int id;

    /// <summary>
    /// Hovering with the mouse and moving with keyboard or gamepad navigation go through the same
    /// method, so both show the same description.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        UpdateSelection();
    }

    public void OnSelect(BaseEventData eventData)
    {
        UpdateSelection();
    }

    public void UpdateSelection()
    {
        // The lookup runs on every hover or select. GameObject.Find only returns active objects,
        // so if the target is inactive or missing, the method returns and nothing changes.
        GameObject go = GameObject.Find("Choices Selection");

        if (go == null)
            return;

        Text choicesText = go.GetComponent<Text>();

        // If the found object has no Text component, the method also returns without changing
        // anything.
        if (choicesText == null)
            return;

        // The text is cleared before the switch, so an id with no case, such as 25 or -1, shows
        // empty text rather than the previous choice's description.
        choicesText.text = string.Empty;

        switch (id)
        {
            case 0:
                choicesText.text = "Standard handgun with decent stopping power. Uses 9mm parabellum rounds.";
                break;
            case 1:
                choicesText.text = "Specialized handgun with increased stopping power. Uses 9mm parabellum rounds.";
                break;
            case 2:
                choicesText.text = "Smaller handgun with lower stopping power but higher rate of fire. Uses 9mm parabellum rounds.";
                break;
            case 3:
                choicesText.text = "Expert handgun. High stopping power but low magazine. Uses 9mm parabellum rounds.";
                break;
            case 4:
                choicesText.text = "Handcannon with tremendous stopping power. Fires .357 magnum rounds.";
                break;
            case 5:
                choicesText.text = "Old shotgun with low stopping power. Fires shotgun shells.";
                break;
            case 6:
                choicesText.text = "Tactical shotgun with improved handling. Fires shotgun shells.";
                break;
            case 7:
                choicesText.text = "Quick firing assault rifle with low stopping power. Uses 5.56mm rounds.";
                break;
            case 8:
                choicesText.text = "Specialized assault rifle that can pierce enemies. Uses 5.56mm rounds.";
                break;
            case 9:
                choicesText.text = "Combat knife with a serrated edge.";
                break;
            case 10:
                choicesText.text = "Fire axe with tremendous heft.";
                break;
            case 11:
                choicesText.text = "Climbing pick made into a makeshift weapon. Low durability.";
                break;
            case 12:
                choicesText.text = "Box of 9mm parabellum rounds for most handguns.";
                break;
            case 13:
                choicesText.text = "Box of shotgun shells for most shotguns.";
                break;
            case 14:
                choicesText.text = "Box of 5.56mm rounds for most assault rifles.";
                break;
            case 15:
                choicesText.text = "Box of .357 magnum rounds for revolvers.";
                break;
            case 16:
                choicesText.text = "Painkillers that can recover a small amount of health.";
                break;
            case 17:
                choicesText.text = "Ointment that can amplify the healing properties of Painkillers.";
                break;
            case 18:
                choicesText.text = "Ipecac Syrup that can cure poisoning by emptying the stomache.";
                break;
            case 19:
                choicesText.text = "An effective remedy that can heal significant wounds.";
                break;
            case 20:
                choicesText.text = "Fully loaded first aid kit that heals all wounds and toxins.";
                break;
            case 21:
                choicesText.text = "Anti-bacterial spray that can heal significant wounds.";
                break;
            case 22:
                choicesText.text = "Grenade launcher with great range but weak explosions.";
                break;
            case 23:
                choicesText.text = "Grenade launcher with short range but powerful explosions.";
                break;
            case 24:
                choicesText.text = "Grenade rounds for use in most launchers.";
                break;
            // 99 stands apart from the consecutive run 0 to 24 and gives a notice rather than an
            // item description.
            case 99:
                // The color tag is Unity rich text. It shows as yellow only when the Text
                // component has rich text enabled.
                choicesText.text = "<color=yellow>NOTE:</color> The Outbreak consumables store will open in your web browser outside of this application.";
                break;
        }
    }
}
