/*
 * Computes a target scale for a grabbed object relative to values captured in Setup, so Setup must
 * run before Update. With one interactor, the object scale follows the per-axis change of that
 * interactor's attach-transform scale. With more, it follows the change in the smallest distance
 * between any two interactors.
 */
using System.Collections.Generic;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

namespace Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable
{
    public class ScaleLogic : ManipulationLogicCustom<Vector3>
    {
        /// <summary>
        /// All three are set only when Setup receives at least one interactor.
        /// </summary>
        private Vector3 startObjectScale;
        private Vector3 startAttachTransformScale;
        private float startHandDistanceMeters;

        public override void Setup(List<IXRSelectInteractor> interactors, IXRSelectInteractable interactable,
            TransformPose currentTarget)
        {
            base.Setup(interactors, interactable, currentTarget);

            if (interactors.Count > 0)
            {
                startAttachTransformScale = interactors[0].GetAttachTransform(interactable).localScale;
                // With a single interactor this stores 1, not a distance.
                startHandDistanceMeters = GetScaleBetweenInteractors(interactors, interactable);
                startObjectScale = currentTarget.Scale;
            }
        }

        public override Vector3 Update(List<IXRSelectInteractor> interactors, IXRSelectInteractable interactable, TransformPose currentTarget)
        {
            base.Update(interactors, interactable, currentTarget);

            if (interactors.Count == 1)
            {
                var currentAttachTransformScale = interactors[0].GetAttachTransform(interactable).localScale;

                // Example: the start attach scale (1,1,1) is now (2,1,1), so a start object scale
                // of (0.5,0.5,0.5) becomes (1,0.5,0.5).
                var multiplier = new Vector3(
                    currentAttachTransformScale.x / startAttachTransformScale.x,
                    currentAttachTransformScale.y / startAttachTransformScale.y,
                    currentAttachTransformScale.z / startAttachTransformScale.z
                );
                var scaleTarget = startObjectScale;
                scaleTarget.Scale(multiplier);

                return scaleTarget;
            }
            else
            {
                var currentDistance = GetScaleBetweenInteractors(interactors, interactable);
                // Example: hands 0.4 m apart at Setup and 0.6 m now give ratio 1.5. If Setup saw
                // one interactor, the divisor is 1 and the raw distance in meters becomes the
                // ratio.
                var distanceRatio = currentDistance / startHandDistanceMeters;

                return startObjectScale * distanceRatio;
            }
        }

        /// <summary>
        /// Compares squared distances over every pair and takes one square root at the end. With
        /// three hands, only the closest pair counts.
        /// </summary>
        private float GetScaleBetweenInteractors(List<IXRSelectInteractor> interactors, IXRSelectInteractable interactable)
        {
            if (interactors.Count == 1)
            {
                return 1;
            }

            var minSqrDistance = float.MaxValue;

            for (int i = 0; i < interactors.Count; i++)
            {
                for (int j = i + 1; j < interactors.Count; j++)
                {
                    var sqrDistance = Vector3.SqrMagnitude(interactors[i].transform.position - interactors[j].transform.position);

                    if (sqrDistance < minSqrDistance)
                    {
                        minSqrDistance = sqrDistance;
                    }
                }
            }

            return Mathf.Sqrt(minSqrDistance);
        }
    }
}
