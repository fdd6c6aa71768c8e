/*
 * Makes a selectable that keeps up and down navigation inside its owning ListView and reports
 * focus changes to that list. While the owner is initialised and has items, moving up or down
 * returns this same object, leaving the list to move its own selection. Unity's normal neighbour
 * search runs only at the first or last item, with no items, or with no initialised owner.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Endgame
{
    class CustomSelectable : Selectable
    {
        public ListView Owner;
        
        public override Selectable FindSelectableOnUp()
        {
            bool runSuper = true;
            if(Owner != null && Owner.Initialised)
            {
                runSuper = false;
                if(Owner.Items.Count == 0 || Owner.IsFirstItemSelected)
                {
                    runSuper = true;
                }
            }
            
            // Returning this keeps focus here, so the event system stays on the list.
            Selectable next = this;
            if(runSuper)
            {
                next = base.FindSelectableOnUp();
            }
            return next;
            
        }

        public override Selectable FindSelectableOnDown()
        {
            bool runSuper = true;
            if(Owner != null && Owner.Initialised)
            {
                runSuper = false;
                if(Owner.Items.Count == 0 || Owner.IsLastItemSelected)
                {
                    runSuper = true;
                }
            }
            
            Selectable next = this;
            if(runSuper)
            {
                next = base.FindSelectableOnDown();
            }
            return next;
            
        }

        public override void OnSelect( BaseEventData eventData)
        {
            if (this.Owner != null)
            {
                // Passes focus to the owner; the base selection handling is not called.
                this.Owner.OnSelect(true);
            }
        }

        public override void OnDeselect( BaseEventData eventData)
        {
            if (this.Owner != null)
            {
                this.Owner.OnSelect( false);
            }
        }

    }
}
