/*
 * Hides, fades and shrinks an object and its child renderers according to its distance from the
 * main camera. Start resolves the two distances, taking GameManager's global values when the
 * component's own are not positive, and caches the renderers and the starting scale. Each frame,
 * renderers are switched off beyond the end distance. Between start and end, an on-screen object
 * gets alpha and scale that shrink toward zero. Inside the start distance, alpha and scale go back
 * to their original values.
 */
using UnityEngine;

namespace GalraTix
{
    [AddComponentMenu("GalraTix/Engine/FadeLod")]
    public class FadeLod : MonoBehaviour
    {
        /// <summary>
        /// A value of zero or below means GameManager's ObjectsLodStart or ObjectsLodEnd is used
        /// instead.
        /// </summary>
        public float LodDistStart = -1f;
        public float LodDistEnd = -1f;

        private bool enableFade = true;

        /// <summary>
        /// fade and scaled record that alpha or scale has been changed, so the restore inside
        /// LodDistStart runs once instead of every frame.
        /// </summary>
        private bool fade;
        /// <summary>
        /// Tracks renderer state so SetVisible runs only when crossing LodDistEnd, not every frame.
        /// </summary>
        private bool visible = true;

        private bool scaleFade = true;
        private bool scaled;
        /// <summary>
        /// Captured once in Start; scaling and restoring both use it, so scale changes made later
        /// by other code are overwritten while fading.
        /// </summary>
        private Vector3 originalScale;

        Renderer[] render_list;

        void Start()
        {
            // GameManager.Instance is set in GameManager.Awake; without it, the fade and scale
            // flags keep their field values.
            if (GameManager.Instance != null)
            {
                enableFade = GameManager.Instance.ObjectsLodEnableFade;
                scaleFade = GameManager.Instance.ObjectsLodEnableScale;
            }

            if (LodDistStart <= 0f)
            {
                if (GameManager.Instance != null)
                {
                    LodDistStart = GameManager.Instance.ObjectsLodStart;
                }
            }

            if (LodDistEnd <= 0f)
            {
                if (GameManager.Instance != null)
                {
                    LodDistEnd = GameManager.Instance.ObjectsLodEnd;
                }
            }

            if (LodDistStart <= 0 || LodDistEnd <= 0)
            {
                Debug.LogError("ERROR LOD DIST START OR END IS INVALID!");
            }

            visible = true;
            originalScale = transform.localScale;
            this.render_list = gameObject.GetComponentsInChildren<Renderer>();
            if (render_list == null || render_list.Length == 0)
            {
                this.render_list = gameObject.GetComponents<Renderer>();
            }                 
        }

        void Update()
        {
            UpdateLod();
        }

        void SetVisible(bool visible)
        {
            for (int index = 0; index < this.render_list.Length; index++)
            {
                this.render_list[index].enabled = visible;
            }
        }

        void SetAlphaValue(float value)
        {
            for (int index = 0; index < this.render_list.Length; index++)
            {
                // Renderers without a material, or whose material lacks a _Color property, are
                // skipped.
                if (this.render_list[index].material && this.render_list[index].material.HasProperty("_Color"))
                {
                    Color val = this.render_list[index].material.color;
                    val.a = value;
                    render_list[index].material.color = val;
                }
            }
        }

        /// <summary>
        /// Only the screen-space x and y of the transform position are checked, so an object whose
        /// position lies off screen counts as outside even if part of it shows.
        /// </summary>
        bool IsInScreen()
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(gameObject.transform.position);

            if (pos.x > 0 && pos.x < Screen.width && pos.y > 0 && pos.y < Screen.height)
            {
                return true;
            }
            return false;
        }

        void UpdateLod()
        {
            // Distances are compared squared to avoid a square root.
            Vector3 diff = Camera.main.transform.position - transform.position;
            float dist = diff.sqrMagnitude;

            float lodStartSqr = LodDistStart * LodDistStart;
            float lodEndSqr = LodDistEnd * LodDistEnd;

            // Past the end distance only visibility changes; alpha and scale keep their last
            // values until the object comes back inside LodDistStart.
            if (dist > lodEndSqr)
            {
                if (visible == true)
                {
                    SetVisible(false);
                    visible = false;
                }
            }
            else
            {
                if (visible == false)
                {
                    SetVisible(true);
                    visible = true;
                }

                if (dist > lodStartSqr)
                {
                    // Off-screen objects in the fade band keep whatever alpha and scale they had.
                    if (IsInScreen() == true)
                    {
                        if (enableFade)
                        {
                            fade = true;
                            // The fraction is taken over squared distances, so it is not linear in
                            // distance. With start 25 and end 50 (625 and 2500 squared), an object
                            // at 40 gives (1600 - 625) / 1875 = 0.52, so alpha is 0.48 where a
                            // linear ramp would give 0.4.
                            float lodDistAlpha = (dist - lodStartSqr) / (lodEndSqr - lodStartSqr);
                            lodDistAlpha = UtilsMath.ClampValue((1f - lodDistAlpha), 0f, 1f);
                            // Alpha is the remaining fraction, so the object fades out from opaque
                            // at LodDistStart to clear at LodDistEnd.
                            SetAlphaValue(lodDistAlpha);
                        }
                        if (scaleFade)
                        {
                            scaled = true;
                            float lodDistAlpha = (dist - lodStartSqr) / (lodEndSqr - lodStartSqr);
                            lodDistAlpha = UtilsMath.ClampValue((1f - lodDistAlpha), 0f, 1f);
                            // Scale is the original scale times the remaining fraction, going
                            // from 1 down to 0. Small changes under 0.025 are skipped. The original
                            // scale is restored once the object is closer than LodDistStart.
                            float currentScale = (gameObject.transform.localScale.x + gameObject.transform.localScale.y + gameObject.transform.localScale.z) / 3f;
                            // Compares average scales. For example, an original scale of (2,2,2)
                            // with alpha 0.5 gives a target of 1, so a current average of 1.02 is
                            // left unchanged.
                            if (Mathf.Abs(currentScale - lodDistAlpha * (originalScale.x + originalScale.y + originalScale.z) / 3f) > 0.025f) {
                                gameObject.transform.localScale = originalScale * lodDistAlpha;
                            }
                        }
                    }
                }
                else
                {
                    if (fade == true)
                    {
                        fade = false;
                        SetAlphaValue(1f);
                    }

                    if (scaled == true)
                    {
                        scaled = false;
                        gameObject.transform.localScale = originalScale;
                    }
                }
            }
        }
    }
}
