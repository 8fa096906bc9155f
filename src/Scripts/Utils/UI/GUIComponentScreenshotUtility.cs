/*
 * Captures the on-screen pixels covered by a UI RectTransform as a coroutine that the caller must
 * run with StartCoroutine. It waits for the end of the frame so the screen is fully rendered,
 * projects the rect's four corners to screen space through the given camera, reads their
 * axis-aligned bounding box into an RGB24 texture, optionally shrinks it to a height, and passes
 * the texture to onComplete.
 */
using System.Collections;
using System;
using System.Linq;
using UnityEngine;

namespace Utils.UI
{
    public static class GUIComponentScreenshotUtility
    {
        public static IEnumerator TakeComponentScreenshot(RectTransform component, Camera camera, Action<Texture2D> onComplete, int? desiredHeight = null)
        {
            yield return new WaitForEndOfFrame();

            var rect = BoxCorners(GetCorners(component, camera));

            Texture2D screenshot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24,false);

            /* ReadPixels is called with the calculated rect without border correction. */
            screenshot.ReadPixels(rect, 0, 0);
            screenshot.Apply();

            yield return null;

            // Only shrinks: a capture shorter than desiredHeight keeps its size.
            if (desiredHeight.HasValue && rect.height > desiredHeight)
            {
                TextureHelper.ResizeByHeightAndApply(screenshot, desiredHeight.Value);
            }

            yield return null;

            onComplete(screenshot);
        }


        private static Vector3[] GetCorners(RectTransform transform,Camera camera)
        {
            var worldCorners = new Vector3[4];
            var bottomLeft = transform.rect.min;
            var topRight = transform.rect.max;

            // For 2d components it seems GetWorldCorners a little broken. Always return world position as if it was Screen.
            worldCorners[0] = RectTransformUtility.WorldToScreenPoint(camera,transform.TransformPoint(bottomLeft));                     // BottomLeft
            worldCorners[1] = RectTransformUtility.WorldToScreenPoint(camera, transform.TransformPoint(new Vector3(bottomLeft.x, topRight.y))); // TopLeft
            worldCorners[2] = RectTransformUtility.WorldToScreenPoint(camera, transform.TransformPoint(topRight));                     // TopRight
            worldCorners[3] = RectTransformUtility.WorldToScreenPoint(camera, transform.TransformPoint(new Vector3(topRight.x, bottomLeft.y))); // BottomRight
            return worldCorners;
        }

        private static Rect BoxCorners(Vector3[] corners)
        {
            float x, y;
            int w, h;
            // Floors the minimum and ceils the maximum so the box covers every partial pixel; e.g.
            // x from 10.4 to 110.2 gives x 10 and width ceil(100.2) = 101. Corner order is
            // irrelevant because only min and max are used.
            x = Mathf.FloorToInt(corners.Select(v => v.x).Min());
            y = Mathf.FloorToInt(corners.Select(v => v.y).Min());
            w = Mathf.CeilToInt(corners.Select(v => v.x).Max() - x);
            h = Mathf.CeilToInt(corners.Select(v => v.y).Max() - y);
            return new Rect(x, y, w, h);
        }
    }
}
