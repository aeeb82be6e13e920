    /*
     * A use step in which the Rottweiler applies its current fixing item to a tricked item. On
     * start, a tricked and non-neutral fixing item is used first and RedoAction is set; otherwise
     * the tricked item is made fixable, fixed, and the fixing animation sequence plays. StopAction
     * runs the base cleanup against the fixing item. While RedoAction is set, the Finished setter
     * takes the first completion and retries on the original item. After a normal stop the fixing
     * item reference is cleared and, if configured, the return action starts urgently.
     */
    using System;
    using UnityEngine;

    [Serializable]
    public class RoutineActionUseFixingItem : RoutineActionUse
    {
        public RoutineActionReturn ReturnFixingItemAction;
        public AnimationState[] UseFixingItemSequence;
        public bool ShouldReturnFixingItem;

        TrickItem TrickedItem;
        bool RedoAction;
        bool SecondTime;

        protected override void OnActionStarted(RoutineAction PrevAction)
        {
            // Saved so Item can be put back after StopAction swaps in the fixing item.
            TrickedItem = Item as TrickItem;
            TryUseFixingItem();
        }
            
        private void TryUseFixingItem()
        {
            TrickItem fixingItemTrick = GameInfo.Instance.Rottweiler.FixingItem as TrickItem;
            if (GameInfo.Instance.Rottweiler.FixingItem.Tricked && (fixingItemTrick == null || !fixingItemTrick.Neutral))
            {
                GameInfo.Instance.Rottweiler.FixingItem.Use(ActionManager.Owner);
                RedoAction = true;
            }
            else
            {
                // Fixable and not FuckedUp are set before TryFix, and both retry flags are
                // cleared.
                TrickedItem.CanFix = true;
                TrickedItem.FuckedUp = false;
                TrickedItem.TryFix();
                SecondTime = RedoAction = false;
                ActionManager.Owner.AnimController.PlayAnimationSequence(UseFixingItemSequence);
            }
        }

        protected override void OnActionStopped(RoutineAction NextAction)
        {
            // SecondTime stays true only when a retry again found the fixing item tricked; the
            // base stop handling is skipped then.
            if(SecondTime)
            {
                return;
            }
            base.OnActionStopped(NextAction);
            if (ShouldReturnFixingItem && !RedoAction)
            {
                ActionManager.StartUrgentAction(ReturnFixingItemAction, null);
            }
        }

        internal override void StopAction(bool canPostponeStop)
        {
            if (GameInfo.Instance.Rottweiler.FixingItem != null)
            {
                // Swapped before the base cleanup so that exit offsets and reveals apply to the
                // fixing item.
                Item = GameInfo.Instance.Rottweiler.FixingItem;
            }
            
            base.StopAction(canPostponeStop);

            if(!RedoAction)
            {
                GameInfo.Instance.Rottweiler.FixingItem = null;
            }
        }

        internal override bool Finished
        {
            get
            {
                return base.Finished;
            }
            // The first completion with RedoAction set restores the tricked item and retries
            // instead of finishing.
            set
            {
                if (value && RedoAction)
                {
                    RedoAction = false;
                    SecondTime = true;
                    Item = TrickedItem;
                    TryUseFixingItem();
                }
                else
                {
                    base.Finished = value;
                }
            }
        }
    }
