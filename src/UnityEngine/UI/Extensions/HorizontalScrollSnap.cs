using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    [AddComponentMenu("UI/Extensions/Horizontal Scroll Snap")]

    public class HorizontalScrollSnap : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// How quickly the box will animate to the next maker
        /// </summary>
        [Range(100f, 1000f)]
        public float Firmness;				// How fast the animation will play

        /// <summary>
        /// Animation time to move to the next position node
        /// </summary>
        [Range(0.2f, 2f)]
        public float AnimationTime;			// How fast the animation will play

        /// <summary>
        /// The gameobject that is to be moved when the animation plays. Movements will match the position node
        /// </summary>
        public GameObject Target;			// The movable object

        /// <summary>
        /// The scroll rect component. Used to disable it when animating so theres no weird stutters
        /// </summary>
        public ScrollRect Rekt;				// The scroll rect component

        /// <summary>
        /// A gameobject that is the holder for all the scrolling items/cells. Must be the size of (numberOfItems * sizeOfItems). e.g: if you have 3 items of 500 sizes, the holder must have a size of 1500
        /// </summary>
        public GameObject ContentHolder;	// Content holder gameobject

        /// <summary>
        /// The animation curve.
        /// </summary>
        public AnimationCurve ElasticityCurve;	// Elasticity curve for the animation

        /// <summary>
        /// All the children items. This list is used to reference which position node to go to
        /// </summary>
        public List<GameObject> ChildrenHolder;							// Instantiates the markers for each object

        /// <summary>
        /// The current active child being shown
        /// </summary>
        public GameObject CurrentActiveChild;

        /// <summary>
        /// The index just means where we are currently in terms of the child/marker. If for example, we are in the first item, the index is 0. If we are in the 2nd item, the index is 1, etc
        /// </summary>
		public int CurrentChildIndex = 0;				// Index of the child in the array

        /// <summary>
        /// A compensation for spacing. We need to add the spacing to the first cell 
        /// </summary>
        public float SidePaddingCompensation;	// Padding compensation for first and last items

        /// <summary>
        /// The spacing of each endpoint for the scroll snap
        /// </summary>
		public float Spacing;

        /// <summary>
        /// Initialization. Need to organize the items into placed-based markers.
        /// </summary>
        public void Start()
        {
            // Everything below assumes ContentHolder and Target are assigned and every child
            // carries a LanguageFlag component.
            var contentHolderRect = ContentHolder.GetComponent<RectTransform>();	// Gets the rect for sizing

            ContentHolder.transform.position = Target.transform.position;	// Target for positioning. Not really needed but I added it just to be safe.

            // Need to adjust for spacing
            contentHolderRect.sizeDelta = new Vector2((SidePaddingCompensation * 2) + (Spacing * ContentHolder.transform.childCount), contentHolderRect.sizeDelta.y);

            // The first child starts one spacing in from the side padding, every following child one spacing further
            var tempPadding = SidePaddingCompensation + (Spacing);
            // Children are laid out left to right one Spacing apart, starting at
            // SidePaddingCompensation plus one Spacing; e.g. padding 50 and spacing 500 put three
            // flags at 550, 1050 and 1550.
            for (var i = 0; i < ContentHolder.transform.childCount; i++)
            {
                ChildrenHolder.Add(ContentHolder.transform.GetChild(i).gameObject);
                ContentHolder.transform.GetChild(i).localPosition = new Vector3(tempPadding, 0f);
                tempPadding += Spacing;
            }

            // Find the center child
            var initialCenter = 0;
            // Counts children until one matches the saved language, so the result is that flag's
            // index; if none matches it ends equal to the child count.
            for (var i = 0; i < ChildrenHolder.Count; i++)
            {
                if (ChildrenHolder[i].GetComponent<LanguageFlag>().Type != StaticData.ActiveLanguage)
                {
                    initialCenter++;
                    continue;
                }
                else
                {
                    break;
                }
            }

            // When no flag matches the active language, this index is one past the last child and
            // the indexing below throws.
            CurrentChildIndex = initialCenter;

            // Set the ContentHolder properties
            ContentHolder.transform.Translate(Target.transform.position.Subvector().X + ChildrenHolder[initialCenter].transform.position.Subvector().X * -1);
        }

        /// <summary>
        /// Waits for the scroll to slow down, moves the content onto the flag (or the closest flag when snapping) and applies that flag's language
        /// </summary>
        public IEnumerator GetToFlag(Vector3 flagLocation, bool snap = false)
        {
            // Waits until the user's fling slows below Firmness before the snap animation takes
            // over.
            while (Rekt.velocity.magnitude > Firmness)	// Firmness is... enough said.
                yield return new WaitForEndOfFrame();
            
            // Zeroing the velocity stops the ScrollRect inertia from fighting the position set by
            // the animation.
            Rekt.velocity = Vector2.zero;									// To absolutely prevent any flutters

            // Snapping recomputes the closest flag at this moment, so the flagLocation argument is
            // ignored when snap is true.
            var diff = snap ? Target.transform.position.Subvector().X - ClosestFlagHorizontal() : Target.transform.position.Subvector().X - flagLocation;
            var endpoint = ContentHolder.transform.position + diff;		// Get the end point

            var elapsed = 0.0f;
            while (elapsed < AnimationTime)
            {
                elapsed += Time.deltaTime;

                var t = elapsed / AnimationTime;
                // Lerps from the current position each frame, so the curve value acts as a
                // per-frame fraction and the content eases toward the endpoint.
                ContentHolder.transform.position = Vector3.Lerp(ContentHolder.transform.position, endpoint, ElasticityCurve.Evaluate(t));

                yield return new WaitForEndOfFrame();
            }

            VillageSoundManager.Instance.Play(VillageSoundManager.Instance.GenericButtonClick);
		
            // Applies whichever flag is active after the move; ClosestFlagHorizontal and the Next,
            // Previous and Center methods all set CurrentActiveChild first.
            LanguageManager.ChangeLanguage(CurrentActiveChild.GetComponent<LanguageFlag>().Type);
        }

        /// <summary>
        /// Get to the closest Flag
        /// </summary>
        public void GetToClosestFlag()
        {
            StartCoroutine(GetToFlag(ClosestFlagHorizontal(), true));
        }

        /// <summary>
        /// Go to the next Flag
        /// </summary>
		public void GetToNextFlag()
        {
            // Stops at the last flag; there is no wrap-around.
            if (CurrentChildIndex == ChildrenHolder.Count - 1)
                return;
		
            CurrentChildIndex++;
            CurrentActiveChild = ChildrenHolder[CurrentChildIndex];
            var flagPosition = CurrentActiveChild.transform.position.Subvector().X;
            StartCoroutine(GetToFlag(flagPosition));
        }

        /// <summary>
        /// Go to the previous flag
        /// </summary>
        public void GetToPreviousFlag()
        {
            // Stops at the first flag; there is no wrap-around.
            if (CurrentChildIndex == 0)
                return;
		
            CurrentChildIndex--;
            CurrentActiveChild = ChildrenHolder[CurrentChildIndex];
            var flagPosition = CurrentActiveChild.transform.position.Subvector().X;
            StartCoroutine(GetToFlag(flagPosition));
        }

        /// <summary>
        /// Center the box on the desired flag
        /// </summary>
        public void CenterOnFlag(GameObject flag)
        {
            CurrentActiveChild = flag;

            var flagPosition = flag.transform.position.Subvector().X;
            StartCoroutine(GetToFlag(flagPosition));
        }

        /// <summary>
        /// Get the location of the closest flag from the center
        /// </summary>
        /// <returns>Flag location</returns>
        public Vector3 ClosestFlagHorizontal()
        {
            var closestTarget = Vector3.zero;
            var distance = float.MaxValue;

            // Ties keep the earlier child because only a strictly smaller distance replaces the
            // current best.
            foreach (var child in ChildrenHolder)
            {
                // Only the X component is compared, so vertical offsets between flags and Target
                // do not matter.
                var tempDist = Vector3.Distance(Target.transform.position.Subvector().X, child.transform.position.Subvector().X);

                if (tempDist < distance)
                {
                    distance = tempDist;
                    closestTarget = child.transform.position.Subvector().X;
                    CurrentActiveChild = child;
                    // Side effect: finding the closest flag also makes it the active child and
                    // updates the index.
                    CurrentChildIndex = ChildrenHolder.IndexOf(child);
                }
            }
            return closestTarget;
        }

        /// <summary>
        /// IBeginDragHandler OnBeginDrag Event
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            // Cancels any running snap so a new drag is not pulled back by an old animation.
            StopAllCoroutines();
        }

        /// <summary>
        /// IEndDragHandler OnEndDrag Event
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            GetToClosestFlag();
        }
    } // HorizontalScrollSnap Class
} // namespace
