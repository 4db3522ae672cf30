using UnityEngine;

namespace Game.View
{
    public class ButtonData : MonoBehaviour {

        /// <summary>
        /// Index of this button, set in the inspector.
        /// </summary>
        public int pos;
		// Use this for initialization
		void Start () {
	
		}
	
		// Update is called once per frame
		void Update () {
	
		}
    }
}
