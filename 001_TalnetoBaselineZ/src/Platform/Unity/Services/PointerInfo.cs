/*
 * Holds what PointerService.RequestPointerChange sends out: label text, sprite, preview object,
 * and an optional test deciding which hit objects apply.
 */
using System;
using Talneto.BaselineZPlatform.Systems.Pointers.PointerVisual;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    public class PointerInfo
    {
        public string Text { get; set; }

        public Sprite Image { get; set; }

        public GameObject Preview { get; set; }

        public Func<Talneto.BaselineZ.Platform.Unity.Selection.HitEventData, bool> IsObjectApplicableFunc { get; set;}
    }
}
