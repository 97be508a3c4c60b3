/*
 * Scales this object evenly in x and y by the title-safe ratio, and writes the transform only when
 * that ratio changes.
 */
using UnityEngine;

namespace Assets.Scripts.App
{
    public class TitleSafeAreaScaler : MonoBehaviour
    {
        float _previousSafeAreaRatio = 0.0f;

        public void Update()
        {
            float titleSafeRatio = GetTitleSafeRatio();

            // The previous ratio starts at 0, so with a ratio of 1 the first frame sets the scale
            // to (1, 1, 1) and later frames leave it alone.
            if (_previousSafeAreaRatio != titleSafeRatio)
            {
                transform.localScale = new Vector3(titleSafeRatio, titleSafeRatio, 1.0f);
                _previousSafeAreaRatio = titleSafeRatio;
            }
        }

        static float GetTitleSafeRatio()
        {
            return 1;
        }
    }
}
