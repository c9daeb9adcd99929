/*
 * Shows and hides GameObjects, optionally with an alpha fade that runs as a coroutine on the
 * StaticUpdater singleton. Each running fade is kept per object in a static dictionary, so a later
 * call can stop it. The fade records each sprite's and text mesh's starting alpha, scales it by a
 * factor each frame, and restores it at the end. Also finds a child by name, depth first, and gets
 * or adds a component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Scene helpers: showing and hiding with a fade, finding children, adding components.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// At most one running fade per object; its entry goes when the fade ends or is replaced.
        /// </summary>
        private static Dictionary<GameObject, Coroutine> fades = new Dictionary<GameObject, Coroutine>();

        /// <summary>
        /// Shows or hides the object. With a fade time its sprites and text meshes fade in from
        /// clear, or fade out before the object is switched off; a new call replaces a running fade.
        /// </summary>
        public static void SetActive(GameObject go, bool active, float fadeTime = 0f)
        {
            Coroutine running;
            if (fades.TryGetValue(go, out running))
            {
                fades.Remove(go);
                Singleton<StaticUpdater>.Instance.StopCoroutine(running);
            }
            // Hiding an object that is already off needs no fade, and a zero or negative time
            // switches at once.
            if (fadeTime <= 0f || (!active && !go.activeSelf))
            {
                go.SetActive(active);
                return;
            }
            go.SetActive(true);
            fades[go] = Singleton<StaticUpdater>.Instance.StartCoroutine(Fade(go, active, fadeTime));
        }

        private static IEnumerator Fade(GameObject go, bool fadeIn, float fadeTime)
        {
            // Inactive children are included, so their alpha is also recorded and later restored.
            SpriteRenderer[] sprites = go.GetComponentsInChildren<SpriteRenderer>(true);
            TextMesh[] texts = go.GetComponentsInChildren<TextMesh>(true);
            float[] spriteAlpha = new float[sprites.Length];
            float[] textAlpha = new float[texts.Length];
            for (int i = 0; i < sprites.Length; i++)
            {
                spriteAlpha[i] = sprites[i].color.a;
            }
            for (int i = 0; i < texts.Length; i++)
            {
                textAlpha[i] = texts[i].color.a;
            }
            for (float t = 0f; t < fadeTime && go != null; t += Time.deltaTime)
            {
                // With fadeTime 0.5 and t 0.1, a fade-in uses k 0.2 and a fade-out uses k 0.8.
                float k = fadeIn ? t / fadeTime : 1f - t / fadeTime;
                SetAlpha(sprites, texts, spriteAlpha, textAlpha, k);
                yield return null;
            }
            // The entry is removed before the null check, so a destroyed object's entry is dropped
            // too.
            fades.Remove(go);
            if (go == null)
            {
                yield break;
            }
            if (!fadeIn)
            {
                go.SetActive(false);
            }
            // Back to the full alpha, so a later plain SetActive(true) shows it whole.
            SetAlpha(sprites, texts, spriteAlpha, textAlpha, 1f);
        }

        private static void SetAlpha(SpriteRenderer[] sprites, TextMesh[] texts, float[] spriteAlpha, float[] textAlpha, float k)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                Color c = sprites[i].color;
                // Scaling the recorded alpha rather than the current one keeps frames from
                // compounding: a recorded 0.6 at k 0.5 gives 0.3.
                c.a = spriteAlpha[i] * k;
                sprites[i].color = c;
            }
            for (int i = 0; i < texts.Length; i++)
            {
                Color c = texts[i].color;
                c.a = textAlpha[i] * k;
                texts[i].color = c;
            }
        }

        /// <summary>
        /// The first object named so below parent (depth first), or null.
        /// </summary>
        public static GameObject GetGameObjectInChildrenByName(Transform parent, string name, bool includeInactive)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                // Skipping an inactive child also skips its whole subtree.
                if (!includeInactive && !child.gameObject.activeSelf)
                {
                    continue;
                }
                if (child.name == name)
                {
                    return child.gameObject;
                }
                // A match deep under an earlier child wins over a later sibling with the same
                // name.
                GameObject found = GetGameObjectInChildrenByName(child, name, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static T AddOrGetComponent<T>(GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }
            return component;
        }
    }
}
