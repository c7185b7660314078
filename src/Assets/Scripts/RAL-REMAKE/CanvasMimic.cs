/*
 * Makes one canvas copy another's render setup, size, scaling and world placement. Start or
 * MimicToMain caches the RectTransform and CanvasScaler of both canvases. Mimic then reads and
 * writes through those cached references, so it relies on one of them having run first with both
 * canvases set. MimicToMain also swaps in a new target before copying.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasMimic : MonoBehaviour
{
    [Header("Source")]
    public Canvas sourceCanvas;  // Исходный Canvas, расположенный перед игроком
    [Header("Target")]
    public Canvas targetCanvas;  // Целевой Canvas на транспортном сканере

    private RectTransform targetRectTransform;
    private RectTransform sourceRectTransform;
    private CanvasScaler targetScaler;
    private CanvasScaler sourceScaler;

    /// <summary>
    /// Added to the source sorting order, so a source at 5 with an offset of 2 gives the target 7.
    /// </summary>
    public int sortingOrderOffset;
    /// <summary>
    /// Distance along the source canvas's forward axis at which the target is placed; a negative
    /// value places it behind the source.
    /// </summary>
    public float worldPosOffset;


    void Start()
    {
        // With either canvas missing, the caches stay empty and nothing is fetched.
        if(targetCanvas == null || sourceCanvas == null) { return; }
        targetRectTransform = targetCanvas.GetComponent<RectTransform>();
        sourceRectTransform = sourceCanvas.GetComponent<RectTransform>();
        targetScaler = targetCanvas.GetComponent<CanvasScaler>();
        sourceScaler = sourceCanvas.GetComponent<CanvasScaler>();
    }

    public void MimicToMain(Canvas _target)
    {
        targetCanvas = _target;
        if (targetCanvas == null || sourceCanvas == null) { return; }
        targetRectTransform = targetCanvas.GetComponent<RectTransform>();
        sourceRectTransform = sourceCanvas.GetComponent<RectTransform>();
        targetScaler = targetCanvas.GetComponent<CanvasScaler>();
        sourceScaler = sourceCanvas.GetComponent<CanvasScaler>();
        Mimic();
    }

    public void Mimic()
    {
        // Синхронизируем параметры рендеринга и сортировки
        targetCanvas.renderMode = sourceCanvas.renderMode;
        targetCanvas.worldCamera = sourceCanvas.worldCamera;
        targetCanvas.sortingOrder = sourceCanvas.sortingOrder + sortingOrderOffset;

        // Синхронизируем размеры
        targetRectTransform.sizeDelta = sourceRectTransform.sizeDelta;

        // Синхронизируем Scaler, если есть компонент CanvasScaler
        if (targetScaler != null && sourceScaler != null)
        {
            // Синхронизируем Scale factor и Reference Resolution
            if (sourceScaler.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize)
            {
                // The scale mode is set before its parameters; a source in any mode other than
                // these two leaves the target scaler's settings unchanged.
                targetScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
                targetScaler.referenceResolution = sourceScaler.referenceResolution;
                targetScaler.matchWidthOrHeight = sourceScaler.matchWidthOrHeight;
                targetScaler.screenMatchMode = sourceScaler.screenMatchMode;
            }
            else if (sourceScaler.uiScaleMode == CanvasScaler.ScaleMode.ConstantPixelSize)
            {
                targetScaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
                targetScaler.scaleFactor = sourceScaler.scaleFactor;
            }
        }

        // Синхронизируем положение и вращение, чтобы Canvas был в той же ориентации
        targetCanvas.transform.position = sourceCanvas.transform.position+(sourceCanvas.transform.forward*worldPosOffset);
        // The position set just above is shifted by worldPosOffset along the source's forward
        // axis. With an offset of 0.1 and a source at (0,1,2) facing +z, the target lands at
        // (0,1,2.1); rotation and scale are copied unchanged.
        targetCanvas.transform.rotation = sourceCanvas.transform.rotation;
        targetCanvas.transform.localScale = sourceCanvas.transform.localScale;
    }
}
