/*
 * Extends the UI button so extra listeners can run whenever a pointer is pressed on it, not only
 * when it is clicked.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Endgame
{
    public class CustomButton : Button
    {
        [System.Serializable]
        public class PointerDownEvent: UnityEngine.Events.UnityEvent{ };
        public PointerDownEvent onPointerDown { get; set; }

        public override void OnPointerDown( UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerDown( eventData);
            
            // The event is null until other code assigns it, because the property has no
            // initializer.
            if ( onPointerDown != null)
            { onPointerDown.Invoke(); }
        }
        
    }
}
