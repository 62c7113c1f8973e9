/*
 * When ON is set, letterboxes the camera viewport to a target aspect once at Awake, then removes
 * itself.
 */
using UnityEngine;

public class LockCameraAspect_Custom : MonoBehaviour
{
    public bool ON;

    //アスペクト計算のもとにする縦横の比率を計算。
    //横長の画面なら横:縦の順で入力すると良い
    //同様に縦長の画面なら縦:横の順で入力すると良い
    public bool isLandscape;
    public Vector2 PortraitAspect = new Vector2(360, 480);
    public Vector2 LandscapeAspect = new Vector2(960, 640);

    void Awake()
    {
        if (ON == true)
        {
            Camera mainCam = this.gameObject.GetComponent<Camera>();
            Vector2 vec2 = isLandscape ? this.LandscapeAspect : this.PortraitAspect;
            float aspect = vec2.y / vec2.x;//調べたいアスペクト比
            float currentAspect = (float)Screen.height / (float)Screen.width;//現在の実行環境のアスペクト比

            // Both ratios are height over width; a target taller than the screen narrows the
            // viewport, e.g. target 480/360 ≈ 1.333 on a 2048x1536 screen (0.75) gives width
            // 0.5625 centred at x ≈ 0.219.
            if (aspect > currentAspect)
            {
                float addjustedScaleForHeight = currentAspect / aspect;
                mainCam.rect = new Rect((1.0f - addjustedScaleForHeight) * 0.5f, 0, addjustedScaleForHeight, 1);
            }
            else
            {
                //今後、多くの人が使用するであろうiPadやGALAXYTabなどの場合
                //今回は縦画面ベースなため横画面用scaleは不要
                float addjustedScaleForWidth = aspect / currentAspect;
                // Otherwise the viewport is shortened and centred vertically: the same target on a
                // 1080x1920 screen (1.778) gives height 0.75 at y 0.125.
                mainCam.rect = new Rect(0, (1.0f - addjustedScaleForWidth) * 0.5f, 1, addjustedScaleForWidth);
            }
        }
        Destroy(this);
    }
}
