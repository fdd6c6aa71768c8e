/*
 * Runs the local player's inventory screen. It finds its UI widgets by name, turns slot clicks and
 * input actions into select, equip, use, discard, combine and pickup actions, and redraws the view
 * from curPlayer.inventory after each change. One int field holds the mode (Default, Combination
 * or Pickup), and most actions end by setting selectedItem to -1 and calling SyncInventoryView.
 * Inventory changes are copied into Photon player custom properties under keys of the form
 * SlotNName and SlotNCount, where N is the 0-based slot index, and RemoveInventorySpace moves
 * items to the top before each redraw. Enable or EnterPickupMode opens the screen; ExitButton
 * closes it, updates the third-person controller's weapon if the equipped item changed, and
 * resumes the game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ExitGames.Client.Photon;
using System.Collections.Generic;

public class InventoryController : MonoBehaviour {

    /// <summary>
    /// Current screen mode, one of the InventoryMode constants: Default (0) for normal selection,
    /// Combination (1) while waiting for the second item of a combine, and Pickup (2) while the
    /// pick-up prompt is shown. Finished actions set it back to Default.
    /// </summary>
    public int mode;
    /// <summary>
    /// True while the screen is open. SyncInventoryView does nothing while this is false unless
    /// called with overrideSafety, and Update reads the inventory actions only while it is true.
    /// </summary>
    public bool inUse;
	/// <summary>
	/// Set when SelectSlot selects a filled slot and cleared by ExitButton. While it is false,
	/// SyncInventoryView draws no crosshair and no selected-item image, even if selectedItem is in
	/// range.
	/// </summary>
	private bool firstSlotPress;
	private OB3DXPSystem xpSystem;

	public AudioSource audioSource;
	public AudioClip selectItem;
	public AudioClip equipItem;
	public AudioClip combineItem;
	public AudioClip fail;
	public AudioClip unlockDoorSFX;
	public AudioClip reloadHandgunSFX;
	public AudioClip dropSFX;
	public AudioClip pickupSFX;
    /// <summary>
    /// Third-person controller inventory that ExitButton tells which weapon to equip or unequip
    /// when the screen closes; nothing here changes it while the screen is open.
    /// </summary>
    public Opsive.ThirdPersonController.Inventory tpcInventory;

    private GameManager gameManager;
    /// <summary>
    /// Player component used for actions in the world: spawning dropped items, restoring health,
    /// raycasting for doors and adding picked-up items. RemoveInventorySpace returns early while it
    /// is null.
    /// </summary>
    public Player curPlayerScript;
    /// <summary>
    /// Player data whose inventory this screen edits. FindCurrentPlayer refreshes it from the
    /// scene's Player flagged mainPlayer, and many methods dereference it without a null check.
    /// </summary>
    public GamePlayer curPlayer;
    /// <summary>
    /// Root of the inventory UI, looked up in Awake under the name InventoryView. SyncInventoryView
    /// draws nothing while this object is inactive.
    /// </summary>
    public GameObject ingameMenus;

    public Sprite masonLogo;
    public Sprite alendraLogo;
    public Sprite ethanLogo;
    public Sprite quiesLogo;
    public Sprite stanLogo;
    public Sprite kassLogo;
    public Sprite noraLogo;

    // main menu
    private GameObject exit;
    private GameObject slot1;
    private GameObject slot2;
    private GameObject slot3;
    private GameObject slot4;
    private GameObject slot5;
    private GameObject slot6;
    private GameObject slot7;
    private GameObject slot8;
    private GameObject slot1Button;
    private GameObject slot2Button;
    private GameObject slot3Button;
    private GameObject slot4Button;
    private GameObject slot5Button;
    private GameObject slot6Button;
    private GameObject slot7Button;
    private GameObject slot8Button;
    private GameObject equip;
    private GameObject use;
    private GameObject discard;
    private GameObject combine;
    private GameObject yesChoice;
    private GameObject noChoice;
    private GameObject choiceBackground;
    private GameObject choiceText;
    private GameObject vitalSigns;
    private GameObject charLogo;
    private GameObject charLogoBig;

    // bars view
    private Button exitButton;
    /// <summary>
    /// Per-slot widgets indexed 1 to 8 to match the scene names Slot1 to Slot8; element 0 stays
    /// null. Inventory item i-1 is drawn into element i, so GameManager.maxInventory must not
    /// exceed 8 or the redraw loop runs past the arrays.
    /// </summary>
    private Image[] SlotCrosshairImage = new Image[9];
    private Image[] SlotImage = new Image[9];
    private Button[] SlotButtonButton = new Button[9];
    private Image[] SlotButtonImage = new Image[9];
    private Text[] SlotNameText = new Text[9];
    private Text[] SlotCountText = new Text[9];
    private Image[] SlotImageImage = new Image[9];
    private Text playerNameText;
    private Text healthText;
    private Text equipText;
    private Image vitalSignsImage;
    private Image charLogoImage;
    private Image charLogoBigImage;
    private Text selectedDescription;
    private Image equipImage;
    private Image selectedImage;
    private Button equipButton;
    private Button useButton;
    private Button discardButton;
    private Button combineButton;
    private Button slot1ButtonButton;
    private Button slot2ButtonButton;
    private Button slot3ButtonButton;
    private Button slot4ButtonButton;
    private Button slot5ButtonButton;
    private Button slot6ButtonButton;
    private Button slot7ButtonButton;
    private Button slot8ButtonButton;
    private Image slot1ButtonImage;
    private Image slot2ButtonImage;
    private Image slot3ButtonImage;
    private Image slot4ButtonImage;
    private Image slot5ButtonImage;
    private Image slot6ButtonImage;
    private Image slot7ButtonImage;
    private Image slot8ButtonImage;
    private Button yesChoiceButton;
    private Button noChoiceButton;

    /// <summary>
    /// Scene item offered in the pickup prompt. It is set only by EnterPickupMode, and YesChoice,
    /// NoChoice or ExitButton set it back to null; while it is set, this client holds the item's
    /// contention flag.
    /// </summary>
    private Item pickupItem;
    /// <summary>
    /// Item id (not slot index) of the equipped item when Enable ran, or -1 if nothing was
    /// equipped. ExitButton compares it with the equipped item at close to decide whether the
    /// controller must switch weapons.
    /// </summary>
    private int equipItemOnEnable = -1;
    /// <summary>
    /// Seconds left before the pickup prompt's Yes button becomes interactable again;
    /// EnterPickupMode sets it to 0.1 and Update counts it down by frame time.
    /// </summary>
    private float yesChoiceTimer;

    public OB3DTimerMode timerMode;

	/// <summary>
	/// Every GameObject.Find here runs while the inventory view is still active, because Find
	/// returns only active objects; the view is hidden at the end. The lookups depend on exact
	/// object names in the scene, and a missing name makes the following GetComponent call throw.
	/// </summary>
	void Awake() {
        // main menu
        gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
		xpSystem = FindObjectOfType<OB3DXPSystem>();
		timerMode = FindObjectOfType<OB3DTimerMode>();
        choiceBackground = GameObject.Find("Choice Background");
        choiceText = GameObject.Find("Choice Text");
        exit = GameObject.Find("Exit");
        exitButton = exit.GetComponent<Button>();
        slot1 = GameObject.Find("Slot1");
        slot2 = GameObject.Find("Slot2");
        slot3 = GameObject.Find("Slot3");
        slot4 = GameObject.Find("Slot4");
        slot5 = GameObject.Find("Slot5");
        slot6 = GameObject.Find("Slot6");
        slot7 = GameObject.Find("Slot7");
        slot8 = GameObject.Find("Slot8");
        slot1Button = GameObject.Find("Slot1Button");
        slot2Button = GameObject.Find("Slot2Button");
        slot3Button = GameObject.Find("Slot3Button");
        slot4Button = GameObject.Find("Slot4Button");
        slot5Button = GameObject.Find("Slot5Button");
        slot6Button = GameObject.Find("Slot6Button");
        slot7Button = GameObject.Find("Slot7Button");
        slot8Button = GameObject.Find("Slot8Button");
        slot1ButtonButton = slot1Button.GetComponent<Button>();
        slot2ButtonButton = slot2Button.GetComponent<Button>();
        slot3ButtonButton = slot3Button.GetComponent<Button>();
        slot4ButtonButton = slot4Button.GetComponent<Button>();
        slot5ButtonButton = slot5Button.GetComponent<Button>();
        slot6ButtonButton = slot6Button.GetComponent<Button>();
        slot7ButtonButton = slot7Button.GetComponent<Button>();
        slot8ButtonButton = slot8Button.GetComponent<Button>();
        slot1ButtonImage = slot1Button.GetComponent<Image>();
        slot2ButtonImage = slot2Button.GetComponent<Image>();
        slot3ButtonImage = slot3Button.GetComponent<Image>();
        slot4ButtonImage = slot4Button.GetComponent<Image>();
        slot5ButtonImage = slot5Button.GetComponent<Image>();
        slot6ButtonImage = slot6Button.GetComponent<Image>();
        slot7ButtonImage = slot7Button.GetComponent<Image>();
        slot8ButtonImage = slot8Button.GetComponent<Image>();
        equip = GameObject.Find("Equip Weapon");
        use = GameObject.Find("Use");
        discard = GameObject.Find("Discard");
        combine = GameObject.Find("Combine");
        equipButton = equip.GetComponent<Button>();
        useButton = use.GetComponent<Button>();
        discardButton = discard.GetComponent<Button>();
        combineButton = combine.GetComponent<Button>();
        yesChoice = GameObject.Find("Yes Choice");
        noChoice = GameObject.Find("No Choice");
        yesChoiceButton = yesChoice.GetComponent<Button>();
        noChoiceButton = noChoice.GetComponent<Button>();
        vitalSigns = GameObject.Find("VitalSigns");
        charLogo = GameObject.Find("CharLogo");
        charLogoBig = GameObject.Find("CharLogoBig");
        vitalSignsImage = vitalSigns.GetComponent<Image>();
        charLogoImage = charLogo.GetComponent<Image>();
        charLogoBigImage = charLogoBig.GetComponent<Image>();
        healthText = GameObject.Find("HealthText").GetComponent<Text>();
        equipText = GameObject.Find("EquipText").GetComponent<Text>();
        equipImage = GameObject.Find("EquipImage").GetComponent<Image>();
        playerNameText = GameObject.Find("PlayerNameText").GetComponent<Text>();
        selectedImage = GameObject.Find("Selected Image").GetComponent<Image>();
        selectedDescription = GameObject.Find("Selected Description").GetComponent<Text>();
        // Fills the 1-based per-slot arrays. With i = 3 it reads Slot3Crosshair, Slot3,
        // Slot3Button, Slot3Name, Slot3Count and Slot3Image.
        for (int i = 1; i <= 8; i++)
        {
            SlotCrosshairImage[i] = GameObject.Find("Slot" + i.ToString() + "Crosshair").GetComponent<Image>();
            SlotImage[i] = GameObject.Find("Slot" + i.ToString()).GetComponent<Image>();
            SlotButtonButton[i] = GameObject.Find("Slot" + i.ToString() + "Button").GetComponent<Button>();
            SlotButtonImage[i] = GameObject.Find("Slot" + i.ToString() + "Button").GetComponent<Image>();
            SlotNameText[i] = GameObject.Find("Slot" + i.ToString() + "Name").GetComponent<Text>();
            SlotCountText[i] = GameObject.Find("Slot" + i.ToString() + "Count").GetComponent<Text>();
            SlotImageImage[i] = GameObject.Find("Slot" + i.ToString() + "Image").GetComponent<Image>();
        }
        // The Exit button plays the click sound and then closes the screen, because the listeners
        // run in the order they were added.
        exitButton.onClick.AddListener(() => gameManager.PlayClickSound());
        exitButton.onClick.AddListener(() => ExitButton());
        // Button names are 1-based but each passes the 0-based inventory index, so Slot1Button
        // selects items[0] and Slot8Button items[7].
        slot1ButtonButton.onClick.AddListener(() => SelectSlot(0));
        slot2ButtonButton.onClick.AddListener(() => SelectSlot(1));
        slot3ButtonButton.onClick.AddListener(() => SelectSlot(2));
        slot4ButtonButton.onClick.AddListener(() => SelectSlot(3));
        slot5ButtonButton.onClick.AddListener(() => SelectSlot(4));
        slot6ButtonButton.onClick.AddListener(() => SelectSlot(5));
        slot7ButtonButton.onClick.AddListener(() => SelectSlot(6));
        slot8ButtonButton.onClick.AddListener(() => SelectSlot(7));
        equipButton.onClick.AddListener(() => EquipItem());
        useButton.onClick.AddListener(() => UseItem());
        discardButton.onClick.AddListener(() => DiscardButton());
        combineButton.onClick.AddListener(() => EnterCombinationMode());
        yesChoiceButton.onClick.AddListener(() => YesChoice());
        noChoiceButton.onClick.AddListener(() => NoChoice());
        // Hides the pickup prompt, registers this controller with GameManager and draws once with
        // overrideSafety, because inUse is still false here. That draw happens only if the client
        // is already in a Photon room.
        choiceBackground.SetActive(false);
        ingameMenus = GameObject.Find("InventoryView");
        gameManager.inventoryController = this;
        OptionsBarState(false);
        SyncInventoryView(true);
        // The view starts hidden; Enable or EnterPickupMode shows it again.
        ingameMenus.SetActive(false);
	}

    /// <summary>
    /// Reads the inventory input actions only in Default mode while the screen is open, and each
    /// action works on the slot the EventSystem has focused. The yes-choice countdown below runs
    /// whatever the mode.
    /// </summary>
    void Update()
    {
        if (inUse)
        {
            if (mode == InventoryMode.Default)
            {
                // Combine action: selects the focused slot without the select sound, then starts a
                // combine with it if the selection is valid.
                if (gameManager.rwPlayer.GetButtonDown("Combine"))
                {
                    if (DetermineAndClickInventorySlot())
                    {
                        EnterCombinationMode();
                    }
                }
                else if (gameManager.rwPlayer.GetButtonDown("InvUseEquip"))
                {
                    // The Use/Equip action chooses by item kind, with the same rules SelectSlot
                    // uses to pick a focus button. Weapons are equipped, ammo and combine-only
                    // healing items enter combine mode, and anything else is used.
                    if (DetermineAndClickInventorySlot())
                    {
                        if (IsWeapon(curPlayer.inventory.items[curPlayer.inventory.selectedItem]))
                        {
                            EquipItem();
                        }
                        else if (IsAmmo(curPlayer.inventory.items[curPlayer.inventory.selectedItem]) || (IsHealing(curPlayer.inventory.items[curPlayer.inventory.selectedItem]) && IsCombineOnly(curPlayer.inventory.items[curPlayer.inventory.selectedItem])))
                        {
                            EnterCombinationMode();
                        }
                        else
                        {
                            UseItem();
                        }
                    }
                }
                else if (gameManager.rwPlayer.GetButtonDown("丢弃"))
                {
                    if (DetermineAndClickInventorySlot())
                    {
                        DiscardButton();
                    }
                }
            }
        }

        // Countdown started by EnterPickupMode. When it runs out, Yes becomes interactable and
        // focus moves to No and back to Yes. The detour matters because
        // EventSystem.SetSelectedGameObject ignores a call for the object already selected, so
        // without it Yes would not get fresh deselect and select events now that it can be
        // clicked.
        if (yesChoiceTimer > 0f)
        {
            yesChoiceTimer -= Time.deltaTime;

            if (yesChoiceTimer <= 0f)
            {
                if (yesChoice)
                {
                    yesChoiceButton.interactable = true;
                    EventSystem.current.SetSelectedGameObject(noChoice);
                    EventSystem.current.SetSelectedGameObject(yesChoice);
                }
            }
        }
    }

    /// <summary>
    /// Maps the focused UI object's name to a slot, selects that slot silently, and then reports
    /// whether selectedItem holds a valid index. It returns false when nothing is focused. Focusing
    /// an empty slot clears the selection through SelectSlot and gives false. A focused object that
    /// is not a slot leaves the selection unchanged, so an earlier valid selection still counts as
    /// true.
    /// </summary>
    private bool DetermineAndClickInventorySlot() {
        if (EventSystem.current.currentSelectedGameObject == null) {
            return false;
        }

        switch(EventSystem.current.currentSelectedGameObject.name) {
            case "Slot1Button":
                SelectSlot(0, true);
                break;
            case "Slot2Button":
                SelectSlot(1, true);
                break;
            case "Slot3Button":
                SelectSlot(2, true);
                break;
            case "Slot4Button":
                SelectSlot(3, true);
                break;
            case "Slot5Button":
                SelectSlot(4, true);
                break;
            case "Slot6Button":
                SelectSlot(5, true);
                break;
            case "Slot7Button":
                SelectSlot(6, true);
                break;
            case "Slot8Button":
                SelectSlot(7, true);
                break;
            default:
                break;
        }

        if (curPlayer.inventory.selectedItem >= 0 && curPlayer.inventory.selectedItem <= GameManager.maxInventory - 1) {
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Redraws the whole screen from curPlayer's data. It runs only while the screen is in use or
    /// overrideSafety is set, the inventory view is active, and the client is in a Photon room. It
    /// refreshes curPlayer and compacts the inventory through RemoveInventorySpace, which can also
    /// rewrite player properties. It then draws either the pickup prompt or the slot grid, so
    /// callers change state first and call this last.
    /// </summary>
    public void SyncInventoryView(bool overrideSafety = false)
    {
        if (!overrideSafety && !inUse)
        {
            return;
        }
        if (ingameMenus.activeSelf && PhotonNetwork.inRoom)
        {
            FindCurrentPlayer();

            if (gameManager == null || curPlayer == null)
            {
                return;
            }
            // Chooses between the small and big character logo. For three characters the choice
            // depends on inventory size: more than 4 slots uses the small logo, 4 or fewer the big
            // one. One character always uses the small logo and three always use the big one. Only
            // Mason's big logo is scaled to 1.3; every other case resets the big logo's scale to 1
            // and keeps its z.
            switch (gameManager.gameCharacter)
            {
                case Character.MASON:
                    if (curPlayer.inventory.inventorySize > 4)
                    {
                        charLogoBig.SetActive(false);
                        charLogo.SetActive(true);
                        charLogoImage.sprite = masonLogo;
                        charLogoBigImage.transform.localScale = new UnityEngine.Vector3(1f, 1f, charLogoBigImage.transform.localScale.z);
                    }
                    else
                    {
                        charLogo.SetActive(false);
                        charLogoBig.SetActive(true);
                        charLogoBigImage.sprite = masonLogo;
                        charLogoBigImage.transform.localScale = new UnityEngine.Vector3(1.3f, 1.3f, charLogoBigImage.transform.localScale.z);
                    }
                    break;
                case Character.ALENDRA:
                    if (curPlayer.inventory.inventorySize > 4)
                    {
                        charLogoBig.SetActive(false);
                        charLogo.SetActive(true);
                        charLogoImage.sprite = alendraLogo;
                        charLogoBigImage.transform.localScale = new UnityEngine.Vector3(1f, 1f, charLogoBigImage.transform.localScale.z);
                    }
                    else
                    {
                        charLogo.SetActive(false);
                        charLogoBig.SetActive(true);
                        charLogoBigImage.sprite = alendraLogo;
                        charLogoBigImage.transform.localScale = new UnityEngine.Vector3(1f, 1f, charLogoBigImage.transform.localScale.z);
                    }
                    break;
                case Character.ETHAN:
                    if (curPlayer.inventory.inventorySize > 4)
                    {
                        charLogoBig.SetActive(false);
                        charLogo.SetActive(true);
                        charLogoImage.sprite = ethanLogo;
                        charLogoBigImage.transform.localScale = new UnityEngine.Vector3(1f, 1f, charLogoBigImage.transform.localScale.z);
                    }
                    else
                    {
                        charLogo.SetActive(false);
                        charLogoBig.SetActive(true);
                        charLogoBigImage.sprite = ethanLogo;
                        charLogoBigImage.transform.localScale = new UnityEngine.Vector3(1f, 1f, charLogoBigImage.transform.localScale.z);
                    }
                    break;
                case Character.QUIES:
                    charLogoBig.SetActive(false);
                    charLogo.SetActive(true);
                    charLogoImage.sprite = quiesLogo;
                    charLogoBigImage.transform.localScale = new UnityEngine.Vector3(1f, 1f, charLogoBigImage.transform.localScale.z);
                    break;
                case Character.STAN:
                    charLogo.SetActive(false);
                    charLogoBig.SetActive(true);
                    charLogoBigImage.sprite = stanLogo;
                    charLogoBigImage.transform.localScale = new UnityEngine.Vector3(1f, 1f, charLogoBigImage.transform.localScale.z);
                    break;
                case Character.KASS:
                    charLogo.SetActive(false);
                    charLogoBig.SetActive(true);
                    charLogoBigImage.sprite = kassLogo;
                    charLogoBigImage.transform.localScale = new UnityEngine.Vector3(1f, 1f, charLogoBigImage.transform.localScale.z);
                    break;
                case Character.NORA:
                    charLogo.SetActive(false);
                    charLogoBig.SetActive(true);
                    charLogoBigImage.sprite = noraLogo;
                    charLogoBigImage.transform.localScale = new UnityEngine.Vector3(1f, 1f, charLogoBigImage.transform.localScale.z);
                    break;
                default:
                    break;
            }
            // Compacts the items before drawing, so the slot loop below does not show a gap
            // between items.
            RemoveInventorySpace();
            playerNameText.text = gameManager.CharacterName(curPlayer.character);

            // Health ratio as a float. For example, 40 of 100 gives 0.4, which fails the 0.3 test
            // and passes the 0.5 test, so the vital signs show orange Caution. Poison takes
            // priority over every ratio.
            float healthPerc = (float)curPlayer.health / curPlayer.maxHealth;

            if (curPlayer.poisoned)
            {
                vitalSignsImage.color = new Color32(255, 32, 240, 190);
                healthText.text = "Poison";
            }
            else if (healthPerc < 0.3f)
            {
                vitalSignsImage.color = new Color32(255, 0, 0, 190);
                healthText.text = "Danger";
            }
            else if (healthPerc < 0.5f)
            {
                vitalSignsImage.color = new Color32(255, 162, 0, 190);
                healthText.text = "Caution";
            }
            else if (healthPerc < 0.75f)
            {
                vitalSignsImage.color = new Color32(255, 255, 0, 190);
                healthText.text = "Warning";
            }
            else
            {
                // Reached at a ratio of 0.75 or more. A maxHealth of zero makes the ratio infinite
                // or NaN, both of which fail every test above and also land here.
                vitalSignsImage.color = new Color32(0, 255, 0, 190);
                healthText.text = "优";
            }
            // The equipped item shows only as an image; its text is cleared on every redraw. An
            // equippedItem outside 0 to maxInventory-1, such as -1, shows the transparent sprite.
            equipText.text = string.Empty;
            if (curPlayer.inventory.equippedItem >= 0 && curPlayer.inventory.equippedItem < GameManager.maxInventory)
            {
                equipImage.sprite = gameManager.NameToSprite(curPlayer.inventory.items[curPlayer.inventory.equippedItem].name);
            }
            else
            {
                equipImage.sprite = gameManager.transparentSprite;
            }

            // Pickup prompt: shows the choice panel and disables every slot button and the Equip,
            // Combine, Use, Discard and Exit buttons, which leaves Yes and No as the choices.
            // Slots 5 and 6 get the normal slot colour for one character or in nightmares and a
            // faded colour otherwise. Slots 7 and 8 are made fully transparent.
            if (mode == InventoryMode.Pickup)
            {
                choiceBackground.SetActive(true);
                slot1ButtonImage.color = new Color32(20, 32, 80, 255);
                slot1ButtonButton.enabled = false;
                slot2ButtonImage.color = new Color32(20, 32, 80, 255);
                slot2ButtonButton.enabled = false;
                slot3ButtonImage.color = new Color32(20, 32, 80, 255);
                slot3ButtonButton.enabled = false;
                slot4ButtonImage.color = new Color32(20, 32, 80, 255);
                slot4ButtonButton.enabled = false;
                if (curPlayer.character == Character.QUIES || gameManager.IsNightmares())
                {
                    slot5ButtonImage.color = new Color32(20, 32, 80, 255);
                    slot6ButtonImage.color = new Color32(20, 32, 80, 255);
                }
                else
                {
                    slot5ButtonImage.color = new Color32(50, 75, 75, 50);
                    slot6ButtonImage.color = new Color32(50, 75, 75, 50);
                }
                slot5ButtonButton.enabled = false;
                slot6ButtonButton.enabled = false;
                slot7ButtonImage.color = new Color32(32, 32, 32, 0);
                slot7ButtonButton.enabled = false;
                slot8ButtonImage.color = new Color32(32, 32, 32, 0);
                slot8ButtonButton.enabled = false;
                equipButton.interactable = false;
                combineButton.interactable = false;
                useButton.interactable = false;
                exitButton.interactable = false;
                discardButton.interactable = false;
                // Reads pickupItem, which EnterPickupMode sets before it switches to this mode.
                selectedImage.sprite = gameManager.NameToSprite(pickupItem.item.name);
                selectedDescription.text = gameManager.NameToDescription(pickupItem.item.name);
                choiceText.GetComponent<Text>().text = "Will you pick up the <color=yellow>" + gameManager.NameToName(pickupItem.item.name) + "</color>?";
            }
            else
            {
                if (choiceBackground.activeSelf)
                {
                    choiceBackground.SetActive(false);
                }

                // update slots
                for (int i = 1; i <= GameManager.maxInventory; i++)
                {
                    SlotCrosshairImage[i].sprite = gameManager.transparentSprite;
                    SlotImage[i].enabled = false;
                    SlotButtonButton[i].enabled = true;
                    
                    // ColorBlock is a struct, so cb is a copy and its changes reach the button
                    // only when it is assigned back to colors. Empty slots beyond inventorySize
                    // never get it assigned, so they keep their previous colours.
                    ColorBlock cb = SlotButtonButton[i].colors;
                    SlotButtonImage[i].color = new Color32(255, 255, 255, 255);
                    cb.disabledColor = new Color32(0, 0, 255, 0);
                    cb.normalColor = new Color32(20, 32, 80, 255);
                    bool alreadySetNormal = false;
                    cb.highlightedColor = new Color(0.314f, 0.118f, 0f, 1.0f);
                    // After a slot press the crosshair marks the selected slot. In Combination
                    // mode that slot is also tinted green, and alreadySetNormal stops the later
                    // default colour from overwriting the tint.
                    if ( i - 1 == curPlayer.inventory.selectedItem && firstSlotPress)
                    {
                        if (mode == InventoryMode.Combination)
                        {
                            cb.normalColor = new Color32(60, 100, 60, 255);
                            SlotCrosshairImage[i].sprite = gameManager.crosshairSprite;
                            alreadySetNormal = true;
                        }
                        else
                        {
                            SlotCrosshairImage[i].sprite = gameManager.crosshairSprite;
                        }
                    }

                    // While combining, hovering another slot shows the result in advance: a green
                    // highlight if IsValidCombination accepts the pair with the selected item
                    // first, red if not. The out values are discarded. An empty slot next to a
                    // loaded weapon counts as valid, because that pair means unloading.
                    if (mode == InventoryMode.Combination)
                    {
                        if (i - 1 != curPlayer.inventory.selectedItem)
                        {
                            InventoryItem primary = null;
                            InventoryItem secondary = null;
                            bool displayDefaultError = true;
                            int priId = -1;
                            int secId = -1;
                            if (IsValidCombination(curPlayer.inventory.items[curPlayer.inventory.selectedItem], curPlayer.inventory.items[i - 1], out primary, out secondary, out displayDefaultError, out priId, out secId))
                            {
                                cb.highlightedColor = new Color32(60, 100, 60, 255);
                            }
                            else
                            {
                                cb.highlightedColor = new Color32(100, 30, 30, 255);
                            }
                        }
                        else
                        {
                            cb.highlightedColor = new Color(0.314f, 0.118f, 0f, 1.0f);
                        }
                    }

                    // Empty slots inside inventorySize show the input-field background and stay
                    // clickable. Empty slots beyond it are transparent and their Button is
                    // disabled, so a smaller inventory hides the extra slots.
                    if (curPlayer.inventory.items[i - 1].name == 0) // this is an empty slot
                    {
                        if (i > curPlayer.inventory.inventorySize)
                        {
                            SlotButtonImage[i].sprite = gameManager.transparentSprite;
                        }
                        else
                        {
                            SlotButtonImage[i].sprite = gameManager.inputFieldBackground;
                        }
                        SlotNameText[i].text = string.Empty;
                        SlotCountText[i].text = string.Empty;
                        SlotImageImage[i].sprite = gameManager.transparentSprite;
                        if (i > curPlayer.inventory.inventorySize)
                        {
                            SlotButtonButton[i].enabled = false;
                        }
                        else
                        {
                            cb.normalColor = new Color32(20, 32, 80, 255);
                            SlotButtonButton[i].colors = cb;
                        }
                    }
                    else
                    {
                        // Occupied slots: E marks the equipped slot, the count appears only for
                        // item ids that GameManager says should display one, and the icon comes
                        // from the item id.
                        if (!alreadySetNormal)
                        {
                            cb.normalColor = new Color32(20, 32, 80, 255);
                        }
                        SlotButtonButton[i].enabled = true;
                        SlotButtonButton[i].colors = cb;
                        if (i - 1 == curPlayer.inventory.equippedItem)
                        {
                            SlotNameText[i].text = "E";
                        }
                        else
                        {
                            SlotNameText[i].text = string.Empty;
                        }
                        if (gameManager.ShouldDisplayItemCount(curPlayer.inventory.items[i - 1].name))
                        {
                            SlotCountText[i].text = curPlayer.inventory.items[i - 1].count.ToString();
                        }
                        else
                        {
                            SlotCountText[i].text = string.Empty;
                        }
                        SlotImageImage[i].sprite = gameManager.NameToSprite(curPlayer.inventory.items[i - 1].name);
                    }
                }
                // Outside Pickup mode the Exit button works again. The option bar is enabled only
                // in Default mode with a selection, and OptionsBarState then sets each button by
                // item kind.
                exitButton.interactable = true;
                if (curPlayer.inventory.selectedItem == -1 || mode != InventoryMode.Default)
                {
                    OptionsBarState(false);
                }
                else
                {
                    OptionsBarState(true);
                }
                // The selected-item panel shows the selection only after a slot press; otherwise
                // it is blanked.
                if (firstSlotPress && curPlayer.inventory.selectedItem >= 0 && curPlayer.inventory.selectedItem <= GameManager.maxInventory - 1) {
                    selectedImage.sprite = gameManager.NameToSprite(curPlayer.inventory.items[curPlayer.inventory.selectedItem].name);
                    selectedDescription.text = gameManager.NameToDescription(curPlayer.inventory.items[curPlayer.inventory.selectedItem].name);
                }
                else {
                    selectedImage.sprite = gameManager.transparentSprite;
                    selectedDescription.text = string.Empty;
                }
            }
        }
	}

    /// <summary>
    /// Sets which of Equip, Combine, Use and Discard can be clicked. With enabled true and a valid
    /// selection, the choice follows the selected item's kind, checked in this order: weapon, ammo,
    /// combine-only healing item, other healing item, anything else. Otherwise all four take the
    /// value of enabled, so a true call with no selection turns all four on. A selected herb (id 5)
    /// is healing and combine-only, so it gets only Combine and Discard.
    /// </summary>
    public void OptionsBarState(bool enabled)
    {
        if (enabled && curPlayer.inventory.selectedItem >= 0 && curPlayer.inventory.selectedItem <= GameManager.maxInventory - 1) {
            // determine what options are available by what item is selected that invokes the options bar
            if (IsWeapon(curPlayer.inventory.items[curPlayer.inventory.selectedItem])) {
                // Weapons can be equipped, and equipping the equipped one unequips it. Only
                // non-melee weapons can be combined. The equipped weapon cannot be discarded,
                // which matches DiscardItem's refusal.
                equipButton.interactable = true;
                if (IsMeleeWeapon(curPlayer.inventory.items[curPlayer.inventory.selectedItem])) {
                    combineButton.interactable = false;
                }
                else {
                    combineButton.interactable = true;
                }
                useButton.interactable = false;
                if (curPlayer.inventory.selectedItem != curPlayer.inventory.equippedItem) {
                    discardButton.interactable = true;
                }
                else {
                    discardButton.interactable = false;
                }
            }
            else if (IsAmmo(curPlayer.inventory.items[curPlayer.inventory.selectedItem])) {
                equipButton.interactable = false;
                combineButton.interactable = true;
                useButton.interactable = false;
                discardButton.interactable = true;
            }
            else if (IsHealing(curPlayer.inventory.items[curPlayer.inventory.selectedItem]) && IsCombineOnly(curPlayer.inventory.items[curPlayer.inventory.selectedItem])) {
                equipButton.interactable = false;
                combineButton.interactable = true;
                useButton.interactable = false;
                discardButton.interactable = true;
            }
            else if (IsHealing(curPlayer.inventory.items[curPlayer.inventory.selectedItem])) {
                equipButton.interactable = false;
                if (IsHealingCombine(curPlayer.inventory.items[curPlayer.inventory.selectedItem])) {
                    combineButton.interactable = true;
                }
                else {
                    combineButton.interactable = false;
                }
                useButton.interactable = true;
                discardButton.interactable = true;
            }
            else {
                equipButton.interactable = false;
                combineButton.interactable = false;
                useButton.interactable = true;
                discardButton.interactable = true;
            }
        }
        else {
            equipButton.interactable = enabled;
            combineButton.interactable = enabled;
            useButton.interactable = enabled;
            discardButton.interactable = enabled;
        }
    }

	/// <summary>
	/// Scans every Player in the scene and keeps the first whose player data is flagged mainPlayer.
	/// If none is flagged, curPlayer keeps its previous value, which may be null. Each call runs a
	/// FindObjectsOfType search, and several actions call it before they read curPlayer.
	/// </summary>
	private void FindCurrentPlayer() 
	{
        Player[] playerArray = FindObjectsOfType(typeof(Player)) as Player[];
		for (int i = 0; i < playerArray.Length; i++)
		{
			if (playerArray[i].player.mainPlayer)
			{
				curPlayer = playerArray[i].player;
				break;
			}
		}
	}

	/// <summary>
	/// Opens the screen for normal use: blocks player actions, shows the view, clears the selection
	/// and records the equipped item's id for ExitButton. curPlayer must already be set, because it
	/// is used before any lookup. SyncInventoryView must come after inUse is set or it returns at
	/// once. FindValidSlot then compacts the items, focuses the first slot and redraws.
	/// </summary>
	public void Enable() {
        curPlayer.blockPlayerAction = true;
        ingameMenus.SetActive(true);
		inUse = true;
        curPlayer.inventory.selectedItem = -1;
        if (curPlayer.inventory.equippedItem == -1)
        {
            equipItemOnEnable = -1;
        }
        else
        {
            equipItemOnEnable = curPlayer.inventory.items[curPlayer.inventory.equippedItem].name;
        }
        SyncInventoryView();
        FindValidSlot();
	}

    /// <summary>
    /// Closes the screen from any mode. A pending pickup is released first. Mode and firstSlotPress
    /// are then reset, and the view is redrawn while inUse is still true, so the last drawn state
    /// is the default grid. Focus moves to Exit before the view is hidden. The game resumes at the
    /// end.
    /// </summary>
    public void ExitButton() {
        if (pickupItem)
        {
            pickupItem.SetContention(false, PhotonNetwork.player.ID);
            pickupItem = null;
        }
        firstSlotPress = false;
        mode = InventoryMode.Default;
        SyncInventoryView();
        exitButton.interactable = true;
        if (exit)
        {
            EventSystem.current.SetSelectedGameObject(exit);
        }
        ingameMenus.SetActive(false);
        inUse = false;
        // Compares the equipped item with the id saved in Enable. If nothing changed, the
        // controller is left alone; if the item was removed, it is unequipped; otherwise the
        // matching weapon is equipped. Because ids are compared, switching to another item with
        // the same id counts as no change.
        if (curPlayer.inventory.equippedItem == -1)
        {
            if (curPlayer.inventory.equippedItem == -1 && equipItemOnEnable != -1)
            {
                tpcInventory.UnequipCurrentItem();
            }
        }
        else if (curPlayer.inventory.items[curPlayer.inventory.equippedItem].name != equipItemOnEnable)
        {
            int name = curPlayer.inventory.items[curPlayer.inventory.equippedItem].name;
            int count = curPlayer.inventory.items[curPlayer.inventory.equippedItem].count;
            if (name == 17) // gatling
            {
                tpcInventory.EquipItem(2);
                List<Opsive.ThirdPersonController.ItemType> types = new List<Opsive.ThirdPersonController.ItemType>();
                tpcInventory.GetAvailableItems(ref types);
                tpcInventory.SetItemCount(types[2], 999, 999);
            }
            else if (name == 1) // handgun
            {
                tpcInventory.EquipItem(0);
                List<Opsive.ThirdPersonController.ItemType> types = new List<Opsive.ThirdPersonController.ItemType>();
                tpcInventory.GetAvailableItems(ref types);
                tpcInventory.SetItemCount(types[0], count, 0);
            }
            else if (name == 8) // shotgun
            {
                tpcInventory.EquipItem(1);
                List<Opsive.ThirdPersonController.ItemType> types = new List<Opsive.ThirdPersonController.ItemType>();
                tpcInventory.GetAvailableItems(ref types);
                tpcInventory.SetItemCount(types[1], count, 0);
            }
            else if (name == 11) // underwater handgun
            {
                tpcInventory.EquipItem(4);
                List<Opsive.ThirdPersonController.ItemType> types = new List<Opsive.ThirdPersonController.ItemType>();
                tpcInventory.GetAvailableItems(ref types);
                tpcInventory.SetItemCount(types[4], count, 0);
            }
            else if (name == 15) // magnum 
            {
                tpcInventory.EquipItem(3);
                List<Opsive.ThirdPersonController.ItemType> types = new List<Opsive.ThirdPersonController.ItemType>();
                tpcInventory.GetAvailableItems(ref types);
                tpcInventory.SetItemCount(types[3], count, 0);
            }
            else if (name == 37) // heavy weapon
            {
                tpcInventory.EquipItem(6);
                List<Opsive.ThirdPersonController.ItemType> types = new List<Opsive.ThirdPersonController.ItemType>();
                tpcInventory.GetAvailableItems(ref types);
                tpcInventory.SetItemCount(types[6], count, 0);
            }
            else if (name == 28) // rocket launcher
            {
                tpcInventory.EquipItem(7);
                List<Opsive.ThirdPersonController.ItemType> types = new List<Opsive.ThirdPersonController.ItemType>();
                tpcInventory.GetAvailableItems(ref types);
                tpcInventory.SetItemCount(types[7], count, 0);
            }
            else if (name == 32) // submachine
            {
                tpcInventory.EquipItem(8);
                List<Opsive.ThirdPersonController.ItemType> types = new List<Opsive.ThirdPersonController.ItemType>();
                tpcInventory.GetAvailableItems(ref types);
                tpcInventory.SetItemCount(types[8], count, 0);
            }
            else if (name == 29) // fire ext
            {
                tpcInventory.EquipItem(9);
                List<Opsive.ThirdPersonController.ItemType> types = new List<Opsive.ThirdPersonController.ItemType>();
                tpcInventory.GetAvailableItems(ref types);
                tpcInventory.SetItemCount(types[9], count, 0);
            }
            else if (name == 35) // rifle
            {
                tpcInventory.EquipItem(10);
                List<Opsive.ThirdPersonController.ItemType> types = new List<Opsive.ThirdPersonController.ItemType>();
                tpcInventory.GetAvailableItems(ref types);
                tpcInventory.SetItemCount(types[10], count, 0);
            }
        }
        gameManager.ResumeGame();
	}

	/// <summary>
	/// Compacts the inventory, moves focus to the selected slot, or to the first slot when nothing
	/// is selected, and redraws. Only focus changes here; selectedItem itself is not set.
	/// </summary>
	private void FindValidSlot() {
        RemoveInventorySpace();
		if (curPlayer.inventory.selectedItem != -1) {
			SelectInventorySlot(curPlayer.inventory.selectedItem);
		}
		else {
            SelectInventorySlot(0);
		}
        SyncInventoryView();
	}

	// this will never be called currently
	private bool FindNextSlot() {
        for (int i = 0; i < curPlayer.inventory.inventorySize; i++) {
            if (curPlayer.inventory.items[i].name != 0) {
                curPlayer.inventory.selectedItem = -1; // already been decided at this point to enter this behavior
                SelectInventorySlot(i);
                return true;
            }
        }
        return false;
	}


	/// <summary>
	/// Moves EventSystem focus to slot button i, for 0-based i from 0 to 7; any other value does
	/// nothing. The existence check is on the slot image object, while focus goes to the matching
	/// button object.
	/// </summary>
	private void SelectInventorySlot(int i) {
		if (i == 0) {
			if (slot1) {
				EventSystem.current.SetSelectedGameObject(slot1Button);
			}
		}
		else if (i == 1) {
			if (slot2) {
				EventSystem.current.SetSelectedGameObject(slot2Button);
			}
		}
		else if (i == 2) {
			if (slot3) {
				EventSystem.current.SetSelectedGameObject(slot3Button);
			}
		}
		else if (i == 3) {
			if (slot4) {
				EventSystem.current.SetSelectedGameObject(slot4Button);
			}
		}
		else if (i == 4) {
			if (slot5) {
				EventSystem.current.SetSelectedGameObject(slot5Button);
			}
		}
		else if (i == 5) {
			if (slot6) {
				EventSystem.current.SetSelectedGameObject(slot6Button);
			}
		}
		else if (i == 6) {
			if (slot7) {
				EventSystem.current.SetSelectedGameObject(slot7Button);
			}
		}
		else if (i == 7) {
			if (slot8) {
				EventSystem.current.SetSelectedGameObject(slot8Button);
			}
		}
	}

    /// <summary>
    /// Handles a slot press, either from a button or silently from DetermineAndClickInventorySlot.
    /// In Default mode, an empty slot clears the selection and plays the select sound even when
    /// noAudio is set; a filled slot becomes selected. In Combination mode, the press names the
    /// second item and CombineItems runs at once. Slots outside 0 to maxInventory-1 are ignored.
    /// </summary>
    private void SelectSlot(int slot, bool noAudio = false) {
        FindCurrentPlayer();
        if (slot >= 0 && slot <= GameManager.maxInventory - 1)
        {
            if (curPlayer.inventory.items[slot].name == 0 && mode != InventoryMode.Combination)
            {
                if (mode == InventoryMode.Combination)
                {
                    mode = InventoryMode.Default;
                    audioSource.PlayOneShot(fail);
                }
                else
                {
                    audioSource.PlayOneShot(selectItem);
                }
                curPlayer.inventory.selectedItem = -1;
                SyncInventoryView();
            }
            else if (mode == InventoryMode.Combination)
            {
                CombineItems(curPlayer.inventory.items[curPlayer.inventory.selectedItem], curPlayer.inventory.items[slot]);
                curPlayer.inventory.selectedItem = -1;
                SyncInventoryView();
            }
            else
            {
                if (!noAudio)
                {
                    audioSource.PlayOneShot(selectItem);
                }
                // The selection must be set before OptionsBarState, which reads it to choose the
                // buttons. Focus then jumps to the button this item kind most likely needs: Equip,
                // Combine or Use.
                curPlayer.inventory.selectedItem = slot;
                firstSlotPress = true;
                OptionsBarState(true);
                if (IsWeapon(curPlayer.inventory.items[slot]))
                {
                    if (equip)
                    {
                        EventSystem.current.SetSelectedGameObject(equip);
                    }
                }
                else if (IsAmmo(curPlayer.inventory.items[slot]))
                {
                    if (combine)
                    {
                        EventSystem.current.SetSelectedGameObject(combine);
                    }
                }
                else if (IsHealing(curPlayer.inventory.items[slot]) && IsCombineOnly(curPlayer.inventory.items[slot]))
                {
                    if (combine)
                    {
                        EventSystem.current.SetSelectedGameObject(combine);
                    }
                }
                else
                {
                    if (use)
                    {
                        EventSystem.current.SetSelectedGameObject(use);
                    }
                }
                SyncInventoryView();
            }
        }
    }

    /// <summary>
    /// Toggles the equipped state of the selected slot. Choosing the equipped slot unequips it, and
    /// any other allowed weapon becomes equipped. The allowed ids are the same fourteen that
    /// IsWeapon accepts; anything else fails with a message. Only equippedItem changes here, so the
    /// controller is updated when ExitButton runs.
    /// </summary>
    private void EquipItem() {
        mode = InventoryMode.Default;
        if (curPlayer.inventory.selectedItem < 0 || curPlayer.inventory.selectedItem > GameManager.maxInventory - 1) {
            ResetInventory();
            return;
        }

        // Mode was reset before the range check, so a failed equip still leaves Combination mode.
        FindCurrentPlayer();

        int i = curPlayer.inventory.selectedItem;

        if (curPlayer.inventory.items[i].name == 0) {
            ResetInventory();
            return;
        }
        else if (curPlayer.inventory.items[i].name != 1 && curPlayer.inventory.items[i].name != 28 && curPlayer.inventory.items[i].name != 8 && curPlayer.inventory.items[i].name != 34 && curPlayer.inventory.items[i].name != 11 && curPlayer.inventory.items[i].name != 15 && curPlayer.inventory.items[i].name != 35 && curPlayer.inventory.items[i].name != 36 && curPlayer.inventory.items[i].name != 37 && curPlayer.inventory.items[i].name != 17 && curPlayer.inventory.items[i].name != 30 && curPlayer.inventory.items[i].name != 29 && curPlayer.inventory.items[i].name != 31 && curPlayer.inventory.items[i].name != 32) {
            ResetInventory();
            gameManager.inspectionController.Enable("You cannot equip the <color=yellow>" + gameManager.NameToName(curPlayer.inventory.items[i].name) + "</color> as a weapon.", 3f);
            return;
        }
        if (curPlayer.inventory.equippedItem == i) {
            curPlayer.inventory.equippedItem = -1;
        }
        else {
            curPlayer.inventory.equippedItem = i;
        }
        audioSource.PlayOneShot(equipItem);
        // Disables the option bar and keeps focus on the same slot, then clears the selection so
        // the next press starts fresh.
        OptionsBarState(false);
        SelectInventorySlot(i);
        curPlayer.inventory.selectedItem = -1;
        SyncInventoryView();
    }

    /// <summary>
    /// Empties slot id by storing a new empty InventoryItem in the array, so the old object keeps
    /// its values, and zeroes the matching player properties. Out-of-range or already empty slots
    /// are ignored. RemoveInventorySpace closes the gap on the next redraw.
    /// </summary>
    private void ThrowAwayItem(int id) {
        if (id < 0 || id > GameManager.maxInventory - 1) {
            return;
        }
        if (curPlayer.inventory.items[id].name == 0) {
            return;
        }
        curPlayer.inventory.items[id] = new InventoryItem(0, 0);
        SetPlayerProperty<int>("Slot" + id.ToString() + "Name", 0);
        SetPlayerProperty<int>("Slot" + id.ToString() + "Count", 0);
        SyncInventoryView();
    }

    /// <summary>
    /// Discards whatever is selected and clears the selection; with nothing selected, DiscardItem
    /// fails with the error sound.
    /// </summary>
    private void DiscardButton() {
        mode = InventoryMode.Default;
        DiscardItem(curPlayer.inventory.selectedItem);
        curPlayer.inventory.selectedItem = -1;
        SyncInventoryView();
    }

    /// <summary>
    /// Drops the item in slot id onto the ground. It needs a valid index, an unequipped slot, an
    /// item, and a prefab name from GameManager. The prefab is spawned at the player's position
    /// with the item's count, then the slot is emptied and synced, and FindValidSlot compacts and
    /// redraws. An empty slot or an item with no prefab returns without a message or sound.
    /// </summary>
    private void DiscardItem(int id) {
        if (id < 0 || id > GameManager.maxInventory - 1) {
            ResetInventory();
            return;
        }
        if (curPlayer.inventory.equippedItem == id) {
            ResetInventory();
            gameManager.inspectionController.Enable("You cannot drop the <color=yellow>" + gameManager.NameToName(curPlayer.inventory.items[id].name) + "</color> because it is currently equipped.", 3f);
            return;
        }
        InventoryItem item = curPlayer.inventory.items[id];
        if (item.name == 0) {
            return;
        }
        string prefab = gameManager.ItemToPrefab(item.name);
        if (prefab == string.Empty) {
            return;
        }
        gameManager.inspectionController.Enable("You dropped the <color=yellow>" + gameManager.NameToName(item.name) + "</color> on the ground.", 3f);
        curPlayerScript.InstantiateScenePrefab(prefab, curPlayerScript.transform.position, item.count);
        ThrowAwayItem(id);
        OptionsBarState(false);
        FindValidSlot();
        audioSource.PlayOneShot(dropSFX);
    }

    /// <summary>
    /// Uses the selected item. Healing ids 3, 4, 6, 7 and 10 go to SpendItem; any other item is
    /// tried on a door in front of the player.
    /// </summary>
    private void UseItem() {
        mode = InventoryMode.Default;
        FindCurrentPlayer();
        if (curPlayer == null) {
            ResetInventory();
            return;
        }
        if (curPlayer.inventory.selectedItem < 0 || curPlayer.inventory.selectedItem > GameManager.maxInventory - 1) {
            ResetInventory();
            return;
        }
        InventoryItem item = curPlayer.inventory.items[curPlayer.inventory.selectedItem];
        if (item == null) {
            return;
        }
        if (item.name == 3 || item.name == 4 || item.name == 7 || item.name == 6 || item.name == 10) {
            SpendItem(item);
        }
        else {
            // Only the first hit tagged Door is tried, and the method returns after it whether or
            // not TryItem accepts the item. If there are hits but none is tagged Door, the loop
            // ends with no message and the screen unchanged.
            RaycastHit[] hits = curPlayerScript.isInFront3D("Interactable", "Door");
            if (hits != null && hits.Length > 0) {
                for (int i = 0; i < hits.Length; i++) {
                    if (hits[i].collider.tag == "Door") {
                        Door door = hits[i].collider.gameObject.GetComponent<Door>();
                        if (door == null) {
                            return;
                        }
                        // consumeItem is read before TryItem runs, so the value at the time of the
                        // attempt decides whether the item is used up.
                        bool shouldConsume = door.consumeItem;
                        if (door.TryItem(item.name)) {
							// Puzzle XP depends on the character, the difficulty and current
							// health; health counts as 0 when gameManager has no curPlayer.
							if (xpSystem != null) {
								int hp = 0;
								if (gameManager != null && gameManager.curPlayer != null) {
									hp = gameManager.curPlayer.player.health;
								}
								int xp = xpSystem.AwardXPForPuzzle(gameManager.gameCharacter, gameManager.gameDifficulty, hp);
								gameManager.EarnedXP(xp);
							}
							if (gameManager.GetSteamStats() != null) {
								gameManager.GetSteamStats().IncrementStat(Stat.PUZZLE_USED, 1);
							}
                            gameManager.inspectionController.Enable("You used the <color=yellow>" + gameManager.NameToName(item.name) + "</color>.", 3f);
                            // A consumed item is emptied in place and its properties are zeroed.
                            // ExitButton then closes the screen, and its redraw compacts the
                            // inventory to close the gap.
                            if (shouldConsume) {
                                item.name = 0;
                                item.count = 0;
                                SetPlayerProperty<int>("Slot" + curPlayer.inventory.selectedItem.ToString() + "Name", 0);
                                SetPlayerProperty<int>("Slot" + curPlayer.inventory.selectedItem.ToString() + "Count", 0);
                            }
                            audioSource.PlayOneShot(unlockDoorSFX);
                            ExitButton();
                        }
                        else {
                            ResetInventory();
                            gameManager.inspectionController.Enable("You can't use the <color=yellow>" + gameManager.NameToName(item.name) + "</color> to overcome this obstacle.", 3f);
                        }
                        return;
                    }
                }
            }
            else {
                ResetInventory();
                gameManager.inspectionController.Enable("There's nothing in front of you to use the <color=yellow>" + gameManager.NameToName(item.name) + "</color>.", 3f);
            }
        }
    }

    /// <summary>
    /// Applies a healing item and, on success, empties the slot at selectedItem, so it must be
    /// called while selectedItem points at that item. Ids 3 and 7 restore full health, 4 restores
    /// 30, 6 cures poison, and 10 restores full health and cures poison; other ids do nothing. A
    /// false result from RestoreHealth is reported as already at full health, and nothing is spent.
    /// </summary>
    public void SpendItem(InventoryItem item) {
        if (item.name == 3 || item.name == 7) {
            if (!curPlayerScript.RestoreHealth(curPlayer.maxHealth)) {
                gameManager.inspectionController.Enable("You're in perfect health.<BR>There is no reason to use the <color=yellow>" + gameManager.NameToName(item.name) + "</color>.", 3f);
                ResetInventory(false);
                return;
            }
            else {
                gameManager.inspectionController.Enable("You've regained all health by using the <color=yellow>" + gameManager.NameToName(item.name) + "</color>.", 3f);
            }
            // When a timer mode exists, each success sends AddTime with a negative value to every
            // client: -10 for ids 3 and 7, -5 for 4 and 6, and -12 for 10.
            if (timerMode != null) {
                timerMode.photonView.RPC("AddTime", PhotonTargets.All, -10f);
            }
        }
        else if (item.name == 4) {
            if (!curPlayerScript.RestoreHealth(30)) {
                gameManager.inspectionController.Enable("You're in perfect health.<BR>There is no reason to use the <color=yellow>" + gameManager.NameToName(item.name) + "</color>.", 3f);
                ResetInventory(false);
                return;
            }
            else {
                gameManager.inspectionController.Enable("You've regained some health by using the <color=yellow>" + gameManager.NameToName(item.name) + "</color>.", 3f);
            }
            if (timerMode != null) {
                timerMode.photonView.RPC("AddTime", PhotonTargets.All, -5f);
            }
        }
        else if (item.name == 6)
        {
            if (curPlayerScript.player.poisoned)
            {
                gameManager.inspectionController.Enable("You've cured your poison by using the <color=yellow>" + gameManager.NameToName(item.name) + "</color>.", 3f);
                curPlayer.poisoned = false;
                SetPlayerProperty("Poison", 0);
                if (timerMode != null) {
                    timerMode.photonView.RPC("AddTime", PhotonTargets.All, -5f);
                }
            }
            else
            {
                gameManager.inspectionController.Enable("You aren't poisoned.<BR>There is no reason to use the <color=yellow>" + gameManager.NameToName(item.name) + "</color>.", 3f);
                // This refusal plays the fail sound, unlike the other refusals in this method,
                // which pass false.
                ResetInventory();
                return;
            }
        }
        else if (item.name == 10) {
            // RestoreHealth is called first and always runs. Poison alone is enough to spend the
            // item, and the cure runs whether or not any health was restored.
            if (curPlayerScript.RestoreHealth(curPlayer.maxHealth) || curPlayer.poisoned) {
                curPlayer.poisoned = false;
                SetPlayerProperty<int>("Poison", 0);
                gameManager.inspectionController.Enable("You've regained all health and removed any status ailments<BR>by using the <color=yellow>" + gameManager.NameToName(item.name) + "</color>.", 3f);
                if (timerMode != null) {
                    timerMode.photonView.RPC("AddTime", PhotonTargets.All, -12f);
                }
            }
            else {
                gameManager.inspectionController.Enable("You're aren't damaged or poisoned.<BR>There is no reason to use the <color=yellow>" + gameManager.NameToName(item.name) + "</color>.", 3f);
                ResetInventory(false);
                return;
            }
        }
        else {
            return;
        }
		if (gameManager.GetSteamStats() != null) {
			gameManager.GetSteamStats().IncrementStat(Stat.HEAL_USED, 1);
		}
        // Empties the used slot, then compacts and refocuses. selectedItem is cleared only after
        // FindValidSlot, so focus returns to the slot position that was used.
        ThrowAwayItem(curPlayer.inventory.selectedItem);
        OptionsBarState(false);
        FindValidSlot();
        curPlayer.inventory.selectedItem = -1;
        SyncInventoryView();
        audioSource.PlayOneShot(equipItem);
    }
    /// <summary>
    /// Opens the screen as a pickup prompt for a scene item; a null or empty pickup is ignored. The
    /// item is marked as contended by this player's Photon ID until YesChoice, NoChoice or
    /// ExitButton settles it. The view is drawn once in the current mode and again after the switch
    /// to Pickup.
    /// </summary>
    public void EnterPickupMode(Item pickup) {
        if (pickup == null || pickup.item.name == 0) {
            return;
        }
        inUse = true;
        pickup.SetContention(true, PhotonNetwork.player.ID);
        curPlayer.blockPlayerAction = true;
        pickupItem = pickup;
        ingameMenus.SetActive(true);
        SyncInventoryView();
        mode = InventoryMode.Pickup;
        SyncInventoryView();
        // Yes gets focus at once but stays non-interactable for 0.1 seconds; Update re-enables it
        // and refreshes the focus when the timer runs out.
        if (yesChoice)
        {
            EventSystem.current.SetSelectedGameObject(yesChoice);
            yesChoiceButton.interactable = false;
            yesChoiceTimer = 0.1f;
        }
        audioSource.PlayOneShot(pickupSFX);
    }

    /// <summary>
    /// Accepts the pickup. It shows a message, sends the item's objective text to all clients
    /// through GameManager's RPC when it differs from the current text, and adds the item to the
    /// inventory. pickupItem is cleared before ExitButton, so ExitButton does not release the
    /// contention flag.
    /// </summary>
    private void YesChoice() {
        FindCurrentPlayer();
        gameManager.inspectionController.Enable("You picked up the <color=yellow>" + gameManager.NameToName(pickupItem.item.name) + "</color>.", 3f);
        if (pickupItem.objectiveOnPickup != null && pickupItem.objectiveOnPickup != string.Empty)
        {
            if (gameManager.objectiveText.text != pickupItem.objectiveOnPickup)
            {
                gameManager.photonView.RPC("UpdateObjectiveText", PhotonTargets.All, pickupItem.objectiveOnPickup);
            }
        }
        curPlayerScript.AddItemToInventory(pickupItem, pickupItem.luckyEligible);
        pickupItem = null;
        audioSource.PlayOneShot(selectItem);
        ExitButton();
    }

    /// <summary>
    /// Declines the pickup. It releases the contention flag here and clears pickupItem, so
    /// ExitButton does not release it a second time.
    /// </summary>
    public void NoChoice() {                
        pickupItem.SetContention(false, PhotonNetwork.player.ID);
        pickupItem = null;
        audioSource.PlayOneShot(selectItem);
        ExitButton();
    }

    /// <summary>
    /// Starts choosing a second item for the selected one. Only the item ids in the list below can
    /// start a combine; others fail with a message. On success the mode switches, focus stays on
    /// the selected slot, and the option bar is disabled. The redraw then tints each other slot by
    /// IsValidCombination, and the next slot press reaches CombineItems through SelectSlot.
    /// </summary>
    private void EnterCombinationMode() {
        if (curPlayer.inventory.selectedItem < 0 || curPlayer.inventory.selectedItem > GameManager.maxInventory - 1) {
            ResetInventory();
            return;
        }
        FindCurrentPlayer();
        InventoryItem item = curPlayer.inventory.items[curPlayer.inventory.selectedItem];
        if (item.name != 1 && item.name != 28 && item.name != 31 && item.name != 32 && item.name != 2 && item.name != 4 && item.name != 5 && item.name != 7 && item.name != 8 && item.name != 34 && item.name != 9 && item.name != 38 && item.name != 11 && item.name != 12 && item.name != 15 && item.name != 35 && item.name != 36 && item.name != 37 && item.name != 16 && item.name != 6) {
            ResetInventory();
            gameManager.inspectionController.Enable("<color=yellow>" + gameManager.NameToName(item.name) + "</color> cannot be combined with anything.", 3f);
            return;
        }
        mode = InventoryMode.Combination;
        audioSource.PlayOneShot(gameManager.clickSFX);
        if (curPlayer.inventory.selectedItem >= 0 && curPlayer.inventory.selectedItem <= GameManager.maxInventory - 1) {
            SelectInventorySlot(curPlayer.inventory.selectedItem);
        }
        OptionsBarState(false);
        SyncInventoryView();
    }

    /// <summary>
    /// Carries out a combine of the selected item (item1) with the pressed slot (item2).
    /// IsValidCombination sorts the pair into primary and secondary, and the primary's id chooses
    /// the action. A weapon with an empty secondary is unloaded, a weapon with ammo is reloaded,
    /// two ammo stacks are merged, and two healing pairs become one item. Every failure keeps the
    /// slot focus and plays the fail sound.
    /// </summary>
    private void CombineItems(InventoryItem item1, InventoryItem item2) {
        InventoryItem primary, secondary;
        bool displayDefaultError = true;
        int priId;
        int secId;
        mode = InventoryMode.Default;
        if (!IsValidCombination(item1, item2, out primary, out secondary, out displayDefaultError, out priId, out secId)) {
            ResetInventory(true, true);
            // displayDefaultError is false only for a weapon with no rounds paired with an empty
            // slot; the message names item1, the item selected first.
            if (!displayDefaultError) {
                gameManager.inspectionController.Enable("<color=yellow>" + gameManager.NameToName(item1.name) + "</color> is empty and cannot be unloaded.", 3f);
            }
            else {
                gameManager.inspectionController.Enable("Not a valid combination.", 3f);
            }
            return;
        }
        else if (primary.name == 1 || primary.name == 28 || primary.name == 31 || primary.name == 32 || primary.name == 8 || primary.name == 34 || primary.name == 15 || primary.name == 35 || primary.name == 36 || primary.name == 37 || primary.name == 11) {
            // unload weapon
            if (secondary.name == 0) { // default
                // Unload: the weapon's rounds become a new stack of the matching ammo id. A
                // handgun (id 1) holding 10 rounds adds an item with id 2 and count 10. The weapon
                // is emptied only if AddItemToInventory accepts the stack; otherwise nothing
                // changes and the fail sound plays.
                int loadedAmmo = primary.count;
                bool didReceive = false;
                if (primary.name == 1 || primary.name == 28 || primary.name == 31 || primary.name == 32) {
                    didReceive = curPlayerScript.AddItemToInventory(new InventoryItem(2, loadedAmmo), false, false);
                }
                else if (primary.name == 8 || primary.name == 34) {
                    didReceive = curPlayerScript.AddItemToInventory(new InventoryItem(9, loadedAmmo), false, false);
                }
                else if (primary.name == 11) {
                    didReceive = curPlayerScript.AddItemToInventory(new InventoryItem(12, loadedAmmo), false, false);
                }
                else if (primary.name == 15 || primary.name == 35) {
                    didReceive = curPlayerScript.AddItemToInventory(new InventoryItem(16, loadedAmmo), false, false);
                }
                else if (primary.name == 36 || primary.name == 37) {
                    didReceive = curPlayerScript.AddItemToInventory(new InventoryItem(38, loadedAmmo), false, false);
                }
                if (didReceive) { // clear current container if it fits in the inventory
                    primary.count = 0;
                    // The weapon's slot index is found by searching the inventory array for the
                    // primary object, and that slot's count property is set to 0.
                    SetPlayerProperty<int>("Slot" + System.Array.IndexOf(curPlayer.inventory.items, primary).ToString() + "Count", 0);
                    audioSource.PlayOneShot(reloadHandgunSFX);
                    ResetInventory(false, true);
                }
                else {
                    ResetInventory(true, true);
                }
                return;
            }
            else { // load weapon
                if (!ReloadWeapon(primary, secondary)) {
                    ResetInventory(true, true);
                    return;
                }
            }
        }
        // hand | shell | heavy | magnum | underwater
        else if (primary.name == 2 || primary.name == 9 || primary.name == 38 || primary.name == 16 || primary.name == 12) {
            // The only pairs with an ammo primary that IsValidCombination returns are two stacks
            // of the same ammo id.
            if (!CombineAmmo(primary, secondary)) {
                ResetInventory(true, true);
                return;
            }
        }
        else if (primary.name == 4 && secondary.name == 5) { // spray - herb
            // Outside nightmares, one character cannot combine healing items. The spray and herb
            // refusal shows a message, while the aid herb and medicine refusal below only plays
            // the fail sound.
            if (!gameManager.IsNightmares() && curPlayer.character == Character.QUIES) {
				ResetInventory(true, true);
				gameManager.inspectionController.Enable("<color=yellow>Harry</color> cannot combine healing items.", 3f);
                return;
            }
            else if (!CombineHerbs(primary, secondary)) {
                ResetInventory(true, true);
                return;
            }
        }
        else if (primary.name == 7 && secondary.name == 6) { // aid herb - medicine
            if (!gameManager.IsNightmares() && curPlayer.character == Character.QUIES) {
                ResetInventory(true, true);
                return;
            }
            else if (!CombineHerbs(primary, secondary)) {
                ResetInventory(true, true);
                return;
            }
        }
        // The generic success path is reached by a reload, an ammo merge or a herb combine.
        audioSource.PlayOneShot(combineItem);
        // Success keeps the slot focus and skips the fail sound. Reloads and ammo merges have
        // already played the reload sound, so both sounds play for them.
        ResetInventory(false, true);
    }

    // set displayDefaultError to false if this method returns false and no other fail methods
    private bool IsValidCombination(InventoryItem item1, InventoryItem item2, out InventoryItem primary, out InventoryItem secondary, out bool displayDefaultError, out int priId, out int secId) {
        if (item1 == null || item2 == null || (item1.name == 0 && item2.name == 0)) {
            primary = null;
            secondary = null;
            displayDefaultError = true;
            priId = -1;
            secId = -1;
            return false;
        }
        InventoryItem[] items = new InventoryItem[] { item1, item2 };
        int[] names = new int[] { item1.name, item2.name };
        int fpsItemIndex = 0;
        int clipIndex = 0;
        // Example: item1 is a hand-ammo stack (id 2) and item2 a handgun (id 1), giving names {2,
        // 1}. IndexOf finds the handgun at 1 and the ammo at 0, so primary is item2, secondary is
        // item1, priId is 1 and secId is 0.
        if ((fpsItemIndex = System.Array.IndexOf(names, 1)) != -1) { // handgun
            if ((clipIndex = System.Array.IndexOf(names, 2)) != -1) { // hand ammo
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        if ((fpsItemIndex = System.Array.IndexOf(names, 28)) != -1) { // rocket launcher
            if ((clipIndex = System.Array.IndexOf(names, 2)) != -1) { // hand ammo
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        if ((fpsItemIndex = System.Array.IndexOf(names, 31)) != -1) { // assault rifle
            if ((clipIndex = System.Array.IndexOf(names, 2)) != -1) { // hand ammo
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        if ((fpsItemIndex = System.Array.IndexOf(names, 32)) != -1) { // submachine
            if ((clipIndex = System.Array.IndexOf(names, 2)) != -1) { // hand ammo
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        if ((fpsItemIndex = System.Array.IndexOf(names, 8)) != -1) { // shotgun
            if ((clipIndex = System.Array.IndexOf(names, 9)) != -1) { // shotgun ammo
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        if ((fpsItemIndex = System.Array.IndexOf(names, 34)) != -1) { // auto shotgun
            if ((clipIndex = System.Array.IndexOf(names, 9)) != -1) { // shotgun ammo
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        if ((fpsItemIndex = System.Array.IndexOf(names, 36)) != -1) { // automatic
            if ((clipIndex = System.Array.IndexOf(names, 38)) != -1) { // heavy ammo
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        if ((fpsItemIndex = System.Array.IndexOf(names, 37)) != -1) { // heavyweapon
            if ((clipIndex = System.Array.IndexOf(names, 38)) != -1) { // heavy ammo
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        if ((fpsItemIndex = System.Array.IndexOf(names, 11)) != -1) { // underwater handgun
            if ((clipIndex = System.Array.IndexOf(names, 12)) != -1) { // underwater handgun ammo
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        if ((fpsItemIndex = System.Array.IndexOf(names, 15)) != -1) { // magnum
            if ((clipIndex = System.Array.IndexOf(names, 16)) != -1) { // magnum ammo
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        if ((fpsItemIndex = System.Array.IndexOf(names, 35)) != -1) { // rifle
            if ((clipIndex = System.Array.IndexOf(names, 16)) != -1) { // magnum ammo
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        if ((fpsItemIndex = System.Array.IndexOf(names, 4)) != -1) { // spray
            if ((clipIndex = System.Array.IndexOf(names, 5)) != -1) { // herb
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        if ((fpsItemIndex = System.Array.IndexOf(names, 7)) != -1) { // aid herb
            if ((clipIndex = System.Array.IndexOf(names, 6)) != -1) { // medicine
                primary = items[fpsItemIndex];
                secondary = items[clipIndex];
                displayDefaultError = true;
                priId = fpsItemIndex;
                secId = clipIndex;
                return true;
            }
        }
        // Two stacks of the same ammo id merge with item1 as primary; any other identical pair
        // falls through and fails.
        if (names[0] == names[1]) { // identical items, not valid except two clips
            if (names[0] == 2 || names[0] == 9 || names[0] == 38 || names[0] == 16 || names[0] == 12) { // hand ammo, shotgun, heavy ammo, magnum, underwater
                primary = items[0];
                secondary = items[1];
                displayDefaultError = true;
                priId = -1;
                secId = -1;
                return true;
            }
        }
        // A weapon next to an empty slot (id 0) means unload, and only the eight weapon ids in
        // this test qualify. The || chain stops at the first clause that holds, so fpsItemIndex
        // and clipIndex keep that clause's values. With no rounds loaded the pair fails with
        // displayDefaultError false, which CombineItems reports as an empty weapon.
        if (((fpsItemIndex = System.Array.IndexOf(names, 1)) != -1 && (clipIndex = System.Array.IndexOf(names, 0)) != -1) || ((fpsItemIndex = System.Array.IndexOf(names, 28)) != -1 && (clipIndex = System.Array.IndexOf(names, 0)) != -1) || ((fpsItemIndex = System.Array.IndexOf(names, 32)) != -1 && (clipIndex = System.Array.IndexOf(names, 0)) != -1) || ((fpsItemIndex = System.Array.IndexOf(names, 8)) != -1 && (clipIndex = System.Array.IndexOf(names, 0)) != -1) || ((fpsItemIndex = System.Array.IndexOf(names, 15)) != -1 && (clipIndex = System.Array.IndexOf(names, 0)) != -1) || ((fpsItemIndex = System.Array.IndexOf(names, 35)) != -1 && (clipIndex = System.Array.IndexOf(names, 0)) != -1) || ((fpsItemIndex = System.Array.IndexOf(names, 37)) != -1 && (clipIndex = System.Array.IndexOf(names, 0)) != -1) || ((fpsItemIndex = System.Array.IndexOf(names, 11)) != -1 && (clipIndex = System.Array.IndexOf(names, 0)) != -1)) { // handgun, rocketlauncher, submachine, shotgun, magnum, rifle, heavyweapon, underwater with an empty slot
            if (items[fpsItemIndex].count <= 0) {
                primary = null;
                secondary = null;
                displayDefaultError = false;
                priId = -1;
                secId = -1;
                return false;
            }
            primary = items[fpsItemIndex];
            secondary = items[clipIndex];
            displayDefaultError = true;
            priId = fpsItemIndex;
            secId = clipIndex;
            return true;
        }
        primary = null;
        secondary = null;
        displayDefaultError = true;
        priId = -1;
        secId = -1;
        return false;
    }

    /// <summary>
    /// Public lookup of loaded-round capacity by weapon id; returns -1 for ids not listed. It has
    /// the same values ReloadWeapon uses, plus three ids that ReloadWeapon does not reload.
    /// </summary>
    public int MaxClip(int weapon) {
        int clip = -1;
        switch (weapon) {
            case 1:
                clip = 15;
                break;
            case 28:
                clip = 9;
                break;
            case 31:
                clip = 23;
                break;
            case 32:
                clip = 13;
                break;
            case 8:
                clip = 8;
                break;
            case 34:
                clip = 5;
                break;
            case 11:
                clip = 6;
                break;
            case 15:
                clip = 20;
                break;
            case 35:
                clip = 7;
                break;
            case 36:
                clip = 6;
                break;
            case 37:
                clip = 6;
                break;
            case 29:
                clip = 10;
                break;
            case 30:
                clip = 10;
                break;
            case 17:
                clip = 20;
                break;
            default:
                break;
        }
        return clip;
    }

    /// <summary>
    /// Moves ammo from secondary into the weapon, up to a clip size taken from the switch below. It
    /// fails for an unknown weapon or a full clip. A handgun (clip 15) holding 9, with an ammo
    /// stack of 4, needs 6; the amount is capped to 4, so the handgun ends with 13 and the stack is
    /// emptied. With a stack of 20 it takes 6 and leaves 14.
    /// </summary>
    private bool ReloadWeapon(InventoryItem primary, InventoryItem secondary) {
        int maxClip = 0;
        switch (primary.name) {
            case 1:
                maxClip = 15;
                break;
            case 28:
                maxClip = 9;
                break;
            case 31:
                maxClip = 23;
                break;
            case 32:
                maxClip = 13;
                break;
            case 8:
                maxClip = 8;
                break;
            case 34:
                maxClip = 5;
                break;
            case 11:
                maxClip = 6;
                break;
            case 15:
                maxClip = 20;
                break;
            case 35:
                maxClip = 7;
                break;
            case 36:
                maxClip = 6;
                break;
            case 37:
                maxClip = 6;
                break;
            default:
                break;
        }
        if (maxClip == 0) {
            return false;
        }
        else if (maxClip == primary.count) {
            return false;
        }
        int neededAmmo = maxClip - primary.count;
        if (neededAmmo > secondary.count) {
            neededAmmo = secondary.count;
        }
        primary.count += neededAmmo;
        secondary.count -= neededAmmo;
        int inventory1Index = -1;
        int inventory2Index = -1;
        // Finds each item's slot index by comparing object references, so the matching player
        // properties can be written.
        for (int i = 0; i < curPlayer.inventory.items.Length; i++) {
            if (curPlayer.inventory.items[i] == primary) {
                inventory1Index = i;
            }
            else if (curPlayer.inventory.items[i] == secondary) {
                inventory2Index = i;
            }
            if (inventory1Index != -1 && inventory2Index != -1) {
                break;
            }
        }
        // An emptied stack becomes an empty slot, and compaction on a later redraw closes the gap.
        if (secondary.count <= 0) {
            secondary.name = 0;
            secondary.count = 0;
            SetPlayerProperty<int>("Slot" + inventory2Index.ToString() + "Name", 0);
            SetPlayerProperty<int>("Slot" + inventory2Index.ToString() + "Count", 0);
        }
        else {
            SetPlayerProperty<int>("Slot" + inventory2Index.ToString() + "Count", secondary.count);
        }
        SetPlayerProperty<int>("Slot" + inventory1Index.ToString() + "Count", primary.count);
        audioSource.PlayOneShot(reloadHandgunSFX);
        return true;
    }

    // hand | shell | heavy | magnum | underwater
    private bool CombineAmmo(InventoryItem primary, InventoryItem secondary) {
        int maxCombinedAmmo = gameManager.GetMaxCombinedAmmo(primary.name);
        if (primary.count >= maxCombinedAmmo || secondary.count >= maxCombinedAmmo) {
            return false;
        }
        int maxClip = maxCombinedAmmo;
        if (maxClip == 0) {
            return false;
        }
        else if (maxClip == primary.count) {
            return false;
        }
        int neededAmmo = maxClip - primary.count;
        if (neededAmmo > secondary.count) {
            neededAmmo = secondary.count;
        }
        primary.count += neededAmmo;
        secondary.count -= neededAmmo;
        int inventory1Index = -1;
        int inventory2Index = -1;
        for (int i = 0; i < curPlayer.inventory.items.Length; i++) {
            if (curPlayer.inventory.items[i] == primary) {
                inventory1Index = i;
            }
            else if (curPlayer.inventory.items[i] == secondary) {
                inventory2Index = i;
            }
            if (inventory1Index != -1 && inventory2Index != -1) {
                break;
            }
        }
        if (secondary.count <= 0) {
            secondary.name = 0;
            secondary.count = 0;
            SetPlayerProperty<int>("Slot" + inventory2Index.ToString() + "Name", 0);
            SetPlayerProperty<int>("Slot" + inventory2Index.ToString() + "Count", 0);
        }
        else {
            SetPlayerProperty<int>("Slot" + inventory2Index.ToString() + "Count", secondary.count);
        }
        SetPlayerProperty<int>("Slot" + inventory1Index.ToString() + "Count", primary.count);
        audioSource.PlayOneShot(reloadHandgunSFX);
        return true;
    }

    /// <summary>
    /// Turns a spray-and-herb pair into an aid herb (id 7), or an aid-herb-and-medicine pair into
    /// an id 10 item, with count 1 in the primary's slot, and empties the secondary slot. It fails
    /// if either item is not found in the inventory array. Any other pair returns true without
    /// changing anything.
    /// </summary>
    private bool CombineHerbs(InventoryItem primary, InventoryItem secondary) {
        int inventory1Index = -1;
        int inventory2Index = -1;
        for (int i = 0; i < curPlayer.inventory.items.Length; i++) {
            if (curPlayer.inventory.items[i] == primary) {
                inventory1Index = i;
            }
            else if (curPlayer.inventory.items[i] == secondary) {
                inventory2Index = i;
            }
            if (inventory1Index != -1 && inventory2Index != -1) {
                break;
            }
        }
        if (inventory1Index == -1 || inventory2Index == -1) {
            return false;
        }
        if (primary.name == 4 && secondary.name == 5) { // spray - herb
            gameManager.inspectionController.Enable("<color=yellow>" + gameManager.NameToName(primary.name) + "</color> and <color=yellow>" + gameManager.NameToName(secondary.name) + "</color> were<BR>combined into a <color=yellow>Remedy</color>.", 3f);
            primary.name = 7;
            primary.count = 1;
            SetPlayerProperty<int>("Slot" + inventory1Index.ToString() + "Name", 7); // aid herb
            SetPlayerProperty<int>("Slot" + inventory1Index.ToString() + "Count", 1);
            secondary.name = 0;
            secondary.count = 0;
            SetPlayerProperty<int>("Slot" + inventory2Index.ToString() + "Name", 0); // herb, default
            SetPlayerProperty<int>("Slot" + inventory2Index.ToString() + "Count", 0);
        }
        else if (primary.name == 7 && secondary.name == 6) { // aid herb - medicine
            gameManager.inspectionController.Enable("<color=yellow>" + gameManager.NameToName(primary.name) + "</color> and <color=yellow>" + gameManager.NameToName(secondary.name) + "</color> were<BR>combined into a <color=yellow>Aid Kit</color>.", 3f);
            primary.name = 10;
            primary.count = 1;
            SetPlayerProperty<int>("Slot" + inventory1Index.ToString() + "Name", 10); // aid herb, first aid
            SetPlayerProperty<int>("Slot" + inventory1Index.ToString() + "Count", 1);
            secondary.name = 0;
            secondary.count = 0;
            SetPlayerProperty<int>("Slot" + inventory2Index.ToString() + "Name", 0); // medicine, default
            SetPlayerProperty<int>("Slot" + inventory2Index.ToString() + "Count", 0);
        }
        return true;
    }

    /// <summary>
    /// Shared ending for failed and finished actions: disables the option bar, compacts and
    /// refocuses unless keepSlot is set, clears the selection and redraws. isFail plays the fail
    /// sound. The mode is left as it is, so callers reset it first where needed.
    /// </summary>
    private void ResetInventory(bool isFail = true, bool keepSlot = false) {
        OptionsBarState(false);
        if (!keepSlot) {
            FindValidSlot();
        }
        curPlayer.inventory.selectedItem = -1;
        SyncInventoryView();
        if (isFail) {
            audioSource.PlayOneShot(fail);
        }
    }
    // ensures the curPlayer's inventory is filled from top to bottom, with empty items below
    // also makes sure the player's prop array for network match syncing is matching
    public void RemoveInventorySpace() {
        if (curPlayerScript == null) {
            return;
        }
        bool encounteredSpace = false;
        bool reorderRequired = false;
        for (int i = 0; i < curPlayer.inventory.inventorySize; i++) {
            if (curPlayer.inventory.items[i].name == 0 || curPlayer.inventory.items[i].name == -1) { // this is an empty
                encounteredSpace = true;
            }
            else if (encounteredSpace) {
                reorderRequired = true;
            }
        }
        if (!reorderRequired) { // finish forcing the player properties to match the current inventory
            for (int i = 0; i < curPlayer.inventory.inventorySize; i++) {
                if (gameManager.GetPlayerProperty<int>("Slot" + i.ToString() + "Name") != curPlayer.inventory.items[i].name) {
                    SetPlayerProperty<int>("Slot" + i.ToString() + "Name", curPlayer.inventory.items[i].name);
                }
                if (gameManager.GetPlayerProperty<int>("Slot" + i.ToString() + "Count") != curPlayer.inventory.items[i].count) {
                    SetPlayerProperty<int>("Slot" + i.ToString() + "Count", curPlayer.inventory.items[i].count);
                }
            }
            // In development builds this message is logged on every call that needs no reorder.
            if (Debug.isDebugBuild) {
                Debug.Log("No valid item found after an empty slot during inventory refresh. Not doing it.");
            }
            return;
        }
        else { // remove inventory space from curplayer
            int[] names = new int[curPlayer.inventory.inventorySize];
            for (int i = 0; i < names.Length; i++) {
                names[i] = 0;
            }
            int[] counts = new int[curPlayer.inventory.inventorySize];
            for (int i = 0; i < counts.Length; i++) {
                counts[i] = 0;
            }
            int arrayCounter = 0;
            int matchEquipped = -1;
            for (int i = 0; i < curPlayer.inventory.inventorySize; i++) {
                if (curPlayer.inventory.items[i].name != 0 && curPlayer.inventory.items[i].name != -1) {
                    names[arrayCounter] = curPlayer.inventory.items[i].name;
                    counts[arrayCounter] = curPlayer.inventory.items[i].count;
                    // Tracks where the equipped item ends up; in the example, an item equipped in
                    // slot 2 ends in slot 1. If the equipped slot was empty, equippedItem is left
                    // unchanged.
                    if (curPlayer.inventory.equippedItem == i) {
                        matchEquipped = arrayCounter;
                    }
                    arrayCounter++;
                }
            }
            for (int i = 0; i < curPlayer.inventory.inventorySize; i++) {
                curPlayer.inventory.items[i].name = names[i];
                curPlayer.inventory.items[i].count = counts[i];
                if (matchEquipped == i) {
                    curPlayer.inventory.equippedItem = matchEquipped;
                }
                // After a reorder, every slot's properties are written whether they changed or
                // not.
                SetPlayerProperty<int>("Slot" + i.ToString() + "Name", curPlayer.inventory.items[i].name);
                SetPlayerProperty<int>("Slot" + i.ToString() + "Count", curPlayer.inventory.items[i].count);
            }
        }
    }

    /// <summary>
    /// Sends one key to the local Photon player's custom properties. Hashtable here is the Photon
    /// type from ExitGames.Client.Photon. SetCustomProperties merges the given keys into the
    /// player's existing properties, so the other slots' keys are kept.
    /// </summary>
    public void SetPlayerProperty<T>(string key, T value) {
        Hashtable hash = new Hashtable();
		hash.Add(key, value);   // .Add creates entries, while [] sets (and can override)
        PhotonNetwork.player.SetCustomProperties(hash);
    }

    /// <summary>
    /// Int constants stored in the mode field and compared as plain ints.
    /// </summary>
    private class InventoryMode
    {
        public const int Default = 0;
        public const int Combination = 1;
        public const int Pickup = 2;
    }

    /// <summary>
    /// True for the fourteen weapon ids listed, the same ids EquipItem accepts; false for null.
    /// </summary>
    public bool IsWeapon(InventoryItem item)
    {
        if (item == null)
        {
            return false;
        }

        if (item.name == 17 // gatling
            || item.name == 29 // fire ext
            || item.name == 30 // crowbar
            || item.name == 1 // handgun
            || item.name == 28 // rocket
            || item.name == 31 // assault
            || item.name == 32 // submachine
            || item.name == 8 // shotgun
            || item.name == 34 // auto shotgun
            || item.name == 15 // magnum
            || item.name == 35 // rifle
            || item.name == 36 // automatic
            || item.name == 37 // heavyweapon
            || item.name == 11 // underwater pistol
            )
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Subset of IsWeapon that OptionsBarState uses to disable Combine; ReloadWeapon has no clip
    /// size for any of these three ids.
    /// </summary>
    public bool IsMeleeWeapon(InventoryItem item)
    {
        if (item == null)
        {
            return false;
        }
        if (item.name == 17 || item.name == 29 || item.name == 30) // gatling | fire ext | crowbar
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The five ammo ids. IsValidCombination merges each with a stack of the same id, and
    /// CombineItems sends those pairs to CombineAmmo.
    /// </summary>
    public bool IsAmmo(InventoryItem item)
    {
        if (item == null)
        {
            return false;
        }

        if (item.name == 2 || item.name == 9 || item.name == 38 || item.name == 16 || item.name == 12) // hand ammo | shell | heavy ammo | magnum ammo | underwater handgun ammo
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The six healing ids. UseItem sends the five other than id 5 to SpendItem, and id 5 goes to
    /// combine mode through IsCombineOnly.
    /// </summary>
    public bool IsHealing(InventoryItem item)
    {
        if (item == null)
        {
            return false;
        }
        if (item.name == 3 // syringe
            || item.name == 4 // spray
            || item.name == 5 // herb
            || item.name == 6 // medication
            || item.name == 7 // herb to go
            || item.name == 10) // complete healing
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Healing ids that keep Combine enabled in OptionsBarState; ids 3 and 10 are not included.
    /// </summary>
    public bool IsHealingCombine(InventoryItem item)
    {
        if (item == null)
        {
            return false;
        }
        if (item.name == 4 // spray
            || item.name == 5 // herb
            || item.name == 6 // medication
            || item.name == 7) // herb to go
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Only id 5 qualifies. Together with IsHealing, it sends the item straight to combine mode and
    /// keeps Use disabled.
    /// </summary>
    public bool IsCombineOnly(InventoryItem item)
    {
        if (item == null)
        {
            return false;
        }
        if (item.name == 5) // herb
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
