/*
 * Carries a world transition's source and target containers, plus an optional position and look-at
 * point.
 */
using UnityEngine;

namespace Talneto.BaselineZ.HEAD.WorldTransition
{
    public class TransitionParameters
    {
        public WorldContainer ContainerFrom;
        public WorldContainer ContainerTo; 
        public Vector3? GotoPosition;
        public Vector3? lookAtPosition;
    }
}
