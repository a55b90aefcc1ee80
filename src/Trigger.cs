/*
 * Wires a trigger volume to public methods on other components. When an object tagged "Player"
 * enters, stays in, or leaves the volume, the matching list of component-and-method-name bindings
 * is called by reflection. With eventDistance set, stay events instead pick the in-range or
 * out-of-range list by distance.
 */
using UnityEngine;
using System.Reflection;

namespace Ire
{
    /// trigger will not contain a monobehavior
    [RequireComponent(typeof(Collider))]
    public class Trigger : MonoBehaviour 
    {
        public ComponentBinding[] InTrigger;
        public ComponentBinding[] StayTrigger;
        public ComponentBinding[] OutTrigger;
        
        /// must specifiy event distance
        public ComponentBinding[] EventInTrigger;
        public ComponentBinding[] EventOutTrigger;
        
        /// <summary>
        /// Zero means stay events use StayTrigger; any other value switches them to EventInTrigger
        /// and EventOutTrigger.
        /// </summary>
        public float eventDistance = 0.0f;

        /// <summary>
        /// Forces the collider into trigger mode and the object onto the "trigger" layer, whatever
        /// the scene had set.
        /// </summary>
        protected virtual void Awake()
        {
            GetComponent<Collider>().isTrigger = true;
            gameObject.layer = LayerMask.NameToLayer("trigger");
        }

        /// <summary>
        /// Returns true when the player caused the event, so overriding classes can tell whether
        /// the bindings ran.
        /// </summary>
        protected virtual bool OnTriggerEnter(Collider collider)
        {
            if(collider.CompareTag("Player"))
            {
                BroadCastEvent(InTrigger);
                return true;
            }
            
            return false;
        }
        
        protected virtual bool OnTriggerExit(Collider collider)
        {
            if(collider.CompareTag("Player"))
            {
                BroadCastEvent(OutTrigger);
                return true;
            }
            
            return false;
        }
               
        protected virtual void OnTriggerStay(Collider collider)
        {
            if(eventDistance == 0.0f)
            {
                if(collider.CompareTag("Player"))
                {
                    BroadCastEvent(StayTrigger);
                }
            }else{
                if (collider.CompareTag("Player"))
                {
                    // Squared distances avoid a square root. With eventDistance 3 and the player 2
                    // units away, 4 ≤ 9 calls EventInTrigger; at 4 units, 16 > 9 calls
                    // EventOutTrigger. Either list fires on every stay call.
                    float toTarg = Vector3.SqrMagnitude(this.transform.position - collider.transform.position);
                    if (toTarg <= eventDistance * eventDistance)
                    {
                        BroadCastEvent(EventInTrigger);
                    }
                    else
                    {
                        BroadCastEvent(EventOutTrigger);
                    }
                }
                
            }
            
        }

        /// <summary>
        /// Removes only this component, whereas Destroy removes the whole GameObject.
        /// </summary>
        public virtual void End()
        {
            UnityEngine.Object.Destroy(this);
        }
        
        public void Destroy()
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
        
        protected void BroadCastEvent(ComponentBinding[] bindings)
        {
            if(bindings!=null)
            {            
                int count = bindings.Length;
                for( int i = 0; i < count; ++i )
                {
                    ComponentBinding binding = bindings[i];
                    if(binding.component != null)
                    {
                        // Calls a public instance method by name with no arguments; bindings
                        // without a component are skipped.
                        binding.component.GetType().InvokeMember(
                            binding.method, //function name
                            BindingFlags.Public | BindingFlags.Instance |
                            BindingFlags.InvokeMethod,
                            null, 
                            binding.component,  //self 
                            null  //paramters
                        );
                    }
                }
            }
        }
    }
    
}
