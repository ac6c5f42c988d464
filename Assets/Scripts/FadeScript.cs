/*
 * Draws a full-screen colour overlay through the immediate-mode GUI and moves its colour toward a
 * target in fixed steps. StartFade sets the start colour, the target and a per-step delta; each
 * unpaused OnGUI call then adds that delta until the alpha is close enough, and at that point it
 * snaps to the target and clears IsFade. The overlay is a 1x1 texture whose single pixel is
 * rewritten with every colour change.
 */
using UnityEngine;

/// <summary>
/// フェード
/// </summary>
public class FadeScript : MonoBehaviour 
{

  /// <summary>
  /// Background style.背景のテクスチャ
  /// </summary>
  private GUIStyle BackgroundStyle = new GUIStyle();

  /// <summary>
  /// 現在の色.
  /// </summary>
  private Color CurrentScreenOverlayColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

  /// <summary>
  /// 目標の色.
  /// </summary>
  private Color TargetScreenOverlayColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

  /// <summary>
  /// 色の補完
  /// </summary>
  private Color DeltaColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

  /// <summary>
  /// The fade GUI depth.
  /// </summary>
  private int FadeGUIDepth = -1000;
  
  /// <summary>
  /// フェードのテクスチャ
  /// </summary>
  private Texture2D FadeTexture;
  
  /// <summary>
  /// フレーム数の取得
  /// </summary>
  private int frame=0;
  
  void Awake()
  {
    // One pixel is enough because the GUIStyle stretches the background over the whole label
    // rectangle.
    FadeTexture = new Texture2D(1, 1);
    BackgroundStyle.normal.background = FadeTexture;
    // The starting colour is white with zero alpha, so nothing is drawn until a fade starts.
    SetScreenOverlayColor(CurrentScreenOverlayColor);
  }
  
  /// <summary>
  /// Gets a value indicating whether this instance is fade.
  /// </summary>
  /// <value><c>true</c> if this instance is fade; otherwise, <c>false</c>.</value>
  public bool IsFade { get; private set; }

  /// <summary>
  /// Gets or sets a value indicating whether this <see cref="FadeScript"/> is pause.
  /// </summary>
  /// <value><c>true</c> if pause; otherwise, <c>false</c>.</value>
  public bool Pause { get; set; }
  /// <summary>
  /// ゲームオブジェクトを描画する直前にOnGUIが呼ばれます。
  /// OnGUIは描画の度に何度も呼ばれます。
  /// Rayout と Repaintイベントの間に描画を終了して下さい。
  /// </summary>
  void OnGUI()
  {
    // Pauseされている時は画面のフェードが進まないようにする
    if (!Pause) {
      
      // Steps are counted in OnGUI calls, not frames, and Unity calls OnGUI several times per
      // frame for layout and repaint, so real fade time depends on event count.
      if (CurrentScreenOverlayColor != TargetScreenOverlayColor){			
        // Incrementing frame by 1.現時点のフレーム
        frame++;
        
        // Mathf.Abs(float f)。指定した数値の絶対値を返します。
        if (Mathf.Abs(CurrentScreenOverlayColor.a - TargetScreenOverlayColor.a) < Mathf.Abs(DeltaColor.a) || Mathf.Abs(CurrentScreenOverlayColor.a - TargetScreenOverlayColor.a) < 0.06f){
          
          SetScreenOverlayColor(CurrentScreenOverlayColor = TargetScreenOverlayColor);
          DeltaColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
          IsFade = false;
          
        }else{
          SetScreenOverlayColor(CurrentScreenOverlayColor + DeltaColor);
          
        }
        
      }
      
    }

    // 現在の色が０ではなく可視状態になっているかどうか
    if (CurrentScreenOverlayColor.a > 0.0f)
    {
      
      // A very low depth draws the overlay in front of GUI elements that use a higher depth.
      GUI.depth = FadeGUIDepth;
      GUI.Label(	new Rect(-10, -10, Const.SCREEN_WIDTH+10, Const.SCREEN_HEIGHT+10),
      FadeTexture,
      BackgroundStyle);
      
    }
    
  }
  
  public void SetScreenOverlayColor(Color newScreenOverlayColor)
  {
    CurrentScreenOverlayColor = newScreenOverlayColor;
    
    FadeTexture.SetPixel(0, 0, CurrentScreenOverlayColor);
    FadeTexture.Apply();
  }

  public void StartFade(Color newCurrentColor, Color newScreenOverlayColor, int fadeDuration)
  {
    frame = 0;

    // A duration of zero or less applies the colour at once and leaves IsFade unchanged.
    if (fadeDuration <= 0){
      
      SetScreenOverlayColor(newScreenOverlayColor);

    }else{

      CurrentScreenOverlayColor = newCurrentColor;
      TargetScreenOverlayColor = newScreenOverlayColor;
      
      // Delta is the total change split over the duration. For WhiteIn, alpha falls by 0.005 per
      // step and snaps below 0.06, after about 190 calls.
      DeltaColor = ((TargetScreenOverlayColor - CurrentScreenOverlayColor) / (float)fadeDuration);
      IsFade = true;
    }

  }

  /// <summary>
  /// Finishs the fade.
  /// </summary>
  public void FinishFade()
  {
    // Jumps straight to the target so callers can cut a fade short.
    SetScreenOverlayColor(CurrentScreenOverlayColor = TargetScreenOverlayColor);
    DeltaColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    IsFade = false;
  }

  /// <summary>
  /// Whites in.
  /// </summary>
  public void WhiteIn()
  {
    StartFade(Color.white, Color.clear, 200);
  }
  
  /// <summary>
  /// Whites out.
  /// </summary>
  public void WhiteOut()
  {
    StartFade(Color.clear, Color.white, 20);
  }

  /// <summary>
  /// Fades in.
  /// </summary>
  public void FadeIn()
  {
    StartFade(Color.black, Color.clear, 10);
  }

  /// <summary>
  /// Fades out.
  /// </summary>
  public void FadeOut()
  {
    StartFade(Color.clear, Color.black, 10);
  }
  
}
