// What the screen shows: the active objects with their texts, toggle and slider values, images and
// their sizes, videos, textures, renderers that draw nothing or fade, materials, meshes, and where the grabbable ones are.
using System.IO;
using System.Linq;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Host
{
    public static class Screen
    {
        /// <summary>Prints the active objects below root, or of every loaded scene.</summary>
        public static void Show(TextWriter output, GameObject root)
        {
            if (root != null)
            {
                Print(output, root.transform, 0);
                return;
            }
            // Without a root, each loaded scene gets a header and its roots sit at depth 1,
            // indented under it.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                output.WriteLine($"[{scene.name}]");
                foreach (var go in scene.GetRootGameObjects()) Print(output, go.transform, 1);
            }
        }

        private static void Print(TextWriter output, Transform transform, int depth)
        {
            // An inactive object is skipped together with its whole subtree, even where a child is
            // itself active.
            if (!transform.gameObject.activeSelf) return;
            // Two spaces per depth level, so depth 2 gives four spaces before the name.
            output.WriteLine(new string(' ', depth * 2) + transform.name + Describe(transform.gameObject));
            foreach (Transform child in transform) Print(output, child, depth + 1);
        }

        private static string Describe(GameObject go)
        {
            // Each component takes the first arm it matches. A disabled renderer therefore reads
            // "not drawn" before opacity, texture or material, and LineRenderer, being a Renderer,
            // reaches its own arm only when no earlier renderer arm matched.
            var parts = go.GetComponents<Component>().Select(c => c switch
            {
                TMP_InputField input => $"input \"{input.text}\"",
                TMP_Text text when text.enabled => $"\"{text.text}\"",
                Text text when text.enabled => $"\"{text.text}\"",
                Toggle toggle => $"toggle {(toggle.isOn ? "on" : "off")}",
                Slider slider => $"slider {slider.value:0.##}",
                Button button => button.interactable ? "button" : "button (disabled)",
                Image image when image.enabled && image.sprite != null => $"image {image.sprite.name} {image.sprite.rect.width}x{image.sprite.rect.height}" + (image.material != null ? $", alpha {image.material.color.a:0.##}" : ""),
                Renderer renderer when !renderer.enabled => "not drawn",
                Renderer renderer when renderer.material?.GetFloat("_Opacity") > 0f => $"opacity {renderer.material.GetFloat("_Opacity"):0.##}",
                Renderer renderer when renderer.material?.mainTexture != null => $"texture {renderer.material.mainTexture.name} {renderer.material.mainTexture.width}x{renderer.material.mainTexture.height}",
                VideoPlayer video => $"video {video.time:0.0} of {video.length:0.0} s" + (video.isPlaying ? ", playing" : ""),
                LineRenderer line when line.enabled => $"line {line.GetPosition(0)} to {line.GetPosition(1)}",
                Renderer renderer when renderer.material?.color.a < 1f => $"material {renderer.material.name} (alpha {renderer.material.color.a:0.##})",
                Renderer renderer when !string.IsNullOrEmpty(renderer.material?.name) => $"material {renderer.material.name}",
                MeshFilter filter when filter.sharedMesh != null && filter.sharedMesh.vertices.Length > 0 => $"mesh {filter.sharedMesh.vertices.Length} vertices",
                _ => null
            }).Where(p => p != null).ToList();
            // Only objects with a manipulator get their world position, Euler angles and local
            // scale added.
            if (go.GetComponent<IObjectManipulator>() != null)
            {
                var t = go.transform;
                parts.Add($"at {t.position.ToString("F2")}, turned {t.eulerAngles.ToString("F0")}, scale {t.localScale.ToString("F2")}");
            }
            // An object with nothing to describe prints as its bare name.
            return parts.Count == 0 ? string.Empty : "  [" + string.Join(", ", parts) + "]";
        }
    }
}
