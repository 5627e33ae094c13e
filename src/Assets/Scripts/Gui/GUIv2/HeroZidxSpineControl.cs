/*
 * Each frame after animation, lifts the skeleton's renderer to ten sorting orders above the Other
 * sprite while Other sits higher than this object's parent, and otherwise puts back the order it
 * had at Start.
 */
using UnityEngine;

namespace Assets.Scripts.Gui.GUIv2
{
    public class HeroZidxSpineControl : MonoBehaviour
    {
        public SkeletonAnimation Skelemation;
        public SpriteRenderer Other;

        private int defaultSortOrder;

        // Use this for initialization
        void Start()
        {
            defaultSortOrder = Skelemation.GetComponent<Renderer>().sortingOrder;
        }

        // Update is called once per frame
        void LateUpdate()
        {
            if (Other.transform.position.y > transform.parent.position.y)
            {
                Skelemation.GetComponent<Renderer>().sortingOrder = Other.sortingOrder + 10;
            }
            else
            {
                Skelemation.GetComponent<Renderer>().sortingOrder = defaultSortOrder;
            }
        }
    }
}
