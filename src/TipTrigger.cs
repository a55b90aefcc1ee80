/*
 * A hidden trigger that shows the tip for localKey once when the player enters, and can also
 * refill the local player's rage; Reset arms it again.
 */
using UnityEngine;

namespace Ire
{
    public class TipTrigger : MonoBehaviour 
    {
        public bool fillRage = false;
        private GameMgr gm = null;
        
        public string localKey = string.Empty;
        private bool isTriggered = false;
        
        private void Awake()
        {
            GetComponent<Renderer>().enabled = false;
        }
        
        private void Start()
        {
            gm = Util.GetGameManager();
        }
        
        public void Reset()
        {
            isTriggered = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            //suspend, skip !
            if(isTriggered){ return; }
            
            if(!other.CompareTag("Player")){ return; }

            
            // Entering while the game is suspended, or with no key set, returns before isTriggered
            // is set, so a later entry can still show the tip.
            if(gm != null && gm.IsSuspend)
            {
                return;
            }
            
            if(localKey == string.Empty)
            {
                return;
            }
            
            if(gm != null)
            {
                gm.ShowTip(localKey, true);
                
                // only trigger once
                if(fillRage && gm.LocalPlayer!=null)
                {
                    // The rage fill shares the one-shot flag, so it happens once per arming.
                    gm.LocalPlayer.Rage.FillRage();
                }
            }

            isTriggered = true;
        }
    }
}
