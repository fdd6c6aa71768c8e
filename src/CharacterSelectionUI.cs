using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Selection and pointer hover run the same row switch, so keyboard, gamepad and mouse all show the
/// same row.
/// </summary>
public class CharacterSelectionUI : MonoBehaviour, ISelectHandler, IPointerEnterHandler
{
    // Assign these manuals
    public int row;

    // Assign these automatically, do not use manually
    private GameObject bottomRow;
    private GameObject topRow;
    private GameObject mason;
    private GameObject alendra;
    private GameObject ethan;
    private GameObject quies;
    private GameObject stan;
    private GameObject kass;

    /// <summary>
    /// GameObject.Find skips inactive objects, so a row or portrait hidden at Awake stays null
    /// here.
    /// </summary>
    private void Awake()
    {
        // Automatic assigned variables
        bottomRow = GameObject.Find("BottomCRow");
        topRow = GameObject.Find("TopCRow");
        mason = GameObject.Find("Mason");
        alendra = GameObject.Find("Alendra");
        ethan = GameObject.Find("Ethan");
        quies = GameObject.Find("Quies");
        stan = GameObject.Find("Stan");
        kass = GameObject.Find("Kass");
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Set the IUG for character selection - do this by checking if the current selection should of changed to another row or not.
        if (topRow == null || bottomRow == null)
            return;

        // Any nonzero row value is treated as the top row.
        if (row == 0) // row 0 = lower row
        {
            topRow.SetActive(false);
            bottomRow.SetActive(true);

            // Each call moves to the end of its parent, so the last one called is drawn in front.
            mason.transform.SetAsLastSibling();
            alendra.transform.SetAsLastSibling();
            ethan.transform.SetAsLastSibling();
            quies.transform.SetAsLastSibling();
        }
        else
        {
            topRow.SetActive(true);
            bottomRow.SetActive(false);

            stan.transform.SetAsLastSibling();
            kass.transform.SetAsLastSibling();
        }

        // Runs after the portraits so the hovered or selected entry is always drawn over them.
        this.transform.SetAsLastSibling();
    }
    /// <summary>
    /// Mirrors OnSelect; any change to the switch must be made in both.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Set the IUG for character selection - do this by checking if the current selection should of changed to another row or not.
        if (topRow == null || bottomRow == null)
            return;

        if (row == 0) // row 0 = lower row
        {
            topRow.SetActive(false);
            bottomRow.SetActive(true);

            mason.transform.SetAsLastSibling();
            alendra.transform.SetAsLastSibling();
            ethan.transform.SetAsLastSibling();
            quies.transform.SetAsLastSibling();
        }
        else
        {
            topRow.SetActive(true);
            bottomRow.SetActive(false);

            stan.transform.SetAsLastSibling();
            kass.transform.SetAsLastSibling();
        }

        this.transform.SetAsLastSibling();
    }
}
