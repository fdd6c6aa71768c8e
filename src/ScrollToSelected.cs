using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/**
 * Script to scroll ScrollView to the selected UI element
 * 
 * Attach this script to the ScrollView
 **/
 
[RequireComponent(typeof(ScrollRect))]
public class ScrollToSelected : MonoBehaviour {
    private ScrollRect m_ScrollRect;
    private RectTransform m_RectTransform;
    private RectTransform m_ContentRectTransform;
    private RectTransform m_SelectedRectTransform;

    public float scrollSpeed = 10f;
    private GameManager gameManager;
    
    void Awake() {
        gameManager = FindObjectOfType<GameManager>();
        m_ScrollRect = GetComponent<ScrollRect>();
        m_RectTransform = GetComponent<RectTransform>();
        m_ContentRectTransform = m_ScrollRect.content;
    }
    
    void Update () {
        UpdateScrollToSelected();
    }
    
    void UpdateScrollToSelected() {
        // get current selected UI element
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if(selected == null) return;   // no selected
        // Check if the selected object is part of this ScrollView 
        if(selected.transform.parent != m_ContentRectTransform.transform) return; // not in this ScrollView
        // Only children whose name contains "Item" are scrolled to; other children of the content
        // are ignored.
        if(!selected.name.Contains("Item")) return;
        // While the left mouse button is held, the selection and gameManager.lastSelect are
        // cleared and nothing scrolls this frame.
        if (Input.GetMouseButton(0))
        {
            if (EventSystem.current.currentSelectedGameObject != null) {

                EventSystem.current.SetSelectedGameObject(null);
                gameManager.lastSelect = null;

            }
            return;
        }
    
        if(selected.GetComponent<AmISelected>() != null)
        {
            // An item under the pointer is not scrolled to, so hovering over an entry does not
            // move the list.
            if (selected.GetComponent<AmISelected>().pointerOnMe == true) return;
        }

        m_SelectedRectTransform = selected.GetComponent<RectTransform>();
        
        // Get local position of selected
        Vector3 localPos = m_RectTransform.localPosition - m_SelectedRectTransform.localPosition;
        
        // Calculate max bounds of scroll 
        float maxY = m_ContentRectTransform.rect.height - m_RectTransform.rect.height;
        
        // Scroll based on distance between top and selected item
        float distFromTop = m_ContentRectTransform.rect.height - localPos.y;
        
        // Calculate lower bounds based on top of scroll window - size of item
        float curBottomY = m_ScrollRect.normalizedPosition.y * maxY;
        // The item is kept between scrollBottom and scrollTop; outside that band the list is
        // shifted by the overshoot.
        float scrollTop = curBottomY - m_SelectedRectTransform.rect.height / 2 + m_RectTransform.rect.height;
        float scrollBottom = curBottomY + m_SelectedRectTransform.rect.height / 2 + m_SelectedRectTransform.rect.height;

        if(distFromTop > scrollTop) {
            // scroll down
            float diff = distFromTop - scrollTop;
            float newPos = curBottomY + diff;
            // When the content is no taller than the view, maxY is 0 and a positive newPos gives
            // Infinity, which is skipped.
            float newPosNormalized = (newPos)/(maxY);
            if (newPosNormalized != Mathf.Infinity)
            {
                // X is always set to 0, so any horizontal scroll is reset.
                m_ScrollRect.normalizedPosition = new Vector2(0, newPosNormalized);
            }
        }else if(distFromTop < scrollBottom) {
            // scroll up
            float diff = distFromTop - scrollBottom;
            float newPos = curBottomY + diff;
            // When maxY is 0, newPos here is negative and gives -Infinity, which is skipped.
            float newPosNormalized = (newPos)/(maxY);

            if (newPosNormalized != -Mathf.Infinity)
            {
                try
                {
                    m_ScrollRect.normalizedPosition = new Vector2(0, newPosNormalized);

                }
                catch (Exception)
                {

                }

            }

        }
    }

}
