/*
 * A hidden trigger volume that, the first time an object tagged "Player" enters it, stores its own
 * position and rotation as the game manager's respawn point and saves the last recovery. It then
 * stays spent for the rest of its life.
 */
using UnityEngine;

namespace Ire
{
    public class RespawnTrigger : MonoBehaviour 
    {
        private GameMgr gm = null;
        private Transform cachedTransform = null;
        
        private bool isTriggered = false;
        
        private void Awake()
        {
            cachedTransform = transform;
            GetComponent<Renderer>().enabled = false;
        }
        
        private void Start()
        {
            gm = Util.GetGameManager();
        }

        private void OnTriggerEnter(Collider other)
        {
            //suspend, skip !
            if(isTriggered){ return; }
            
            if(!other.CompareTag("Player")){ return; }
            
            if(gm != null)
            {
                gm.SetRespawnPoint(cachedTransform.position, cachedTransform.rotation);
                gm.SaveLastRecovery();
            }

            isTriggered = true;
        }
    }
}
