using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class CharacterFootTrigger : MonoBehaviour {
        private int m_Index;
        private GameObject m_Character;

        /// <summary>
        /// Write-only; until it is set, this foot reports index 0 to the character.
        /// </summary>
        public int Index { set { m_Index = value; } }

        /// <summary>
        /// Initialize the component with the parent character.
        /// </summary>
        private void Awake() {
            var animator = GetComponentInParent<Animator>();
            // Events go to the object holding the nearest Animator at or above this foot; if there
            // is none, this line throws.
            m_Character = animator.gameObject;
            // An existing SphereCollider is left as it is; the default sphere is added only when
            // none exists.
            if (GetComponent<SphereCollider>() == null) {
                var sphereCollider = gameObject.AddComponent<SphereCollider> ();
                sphereCollider.center = new Vector3(0, 0, 0);
                sphereCollider.radius = 0.17f;
            }
        }

        /// <summary>
        /// A trigger upon the foot. Let any items know that the foot is on the ground.
        /// </summary>
        /// <param name="other">The object the trigger was collided with.</param>
        private void OnTriggerEnter(Collider other) {
            if (Utility.InLayerMask(other.gameObject.layer, 1744830441)) {
                EventHandler.ExecuteEvent<int>(m_Character, "OnTriggerFootDown", m_Index);
            }
        }
    }
}
