using UnityEngine;

/// <summary>
/// Paints round brush strokes into renderTexture where the pointer moves over this RectTransform, only
/// where maskTexture is opaque.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    public enum PaintType
    {
        DrawLine,
        DrawColorfulLine
    }

    public PaintType paintType;
    public Color penColor = new Color(1, 0, 0, 1);
    public Texture2D maskTexture;
    public Texture2D renderTexture;
    public Material canvasMat;
    public bool isInited;

    bool m_Drawing;
    Vector2 m_LastPoint;
    float m_Hue;

    public void Init()
    {
        canvasMat = new Material();
        if (maskTexture)
        {
            RefreshRenderTexture(maskTexture.width, maskTexture.height);
        }
        else
        {
            RectTransform rt = (RectTransform)transform;
            RefreshRenderTexture((int)rt.sizeDelta.x, (int)rt.sizeDelta.y);
        }
        isInited = true;
    }

    public void RefreshRenderTexture(int w, int h)
    {
        renderTexture = new Texture2D(w, h);
        canvasMat.mainTexture = renderTexture;
        // Ends any stroke, so the next Drawing does not join the old texture's last point.
        m_Drawing = false;
    }

    public void Drawing(Vector3 screenPoint)
    {
        RectTransform rt = (RectTransform)transform;
        Vector3 centre = rt.position, scale = rt.lossyScale;
        // Treats the rect's position as its centre: a point on the position gives u = v = 0.5, the
        // left and bottom edges give 0.
        float u = (screenPoint.x - centre.x) / (rt.sizeDelta.x * scale.x) + 0.5f;
        float v = (screenPoint.y - centre.y) / (rt.sizeDelta.y * scale.y) + 0.5f;
        Vector2 point = new Vector2(u * renderTexture.width, v * renderTexture.height);
        // The first point of a stroke has no segment, so from equals point and it is stamped once.
        Vector2 from = m_Drawing ? m_LastPoint : point;

        // Stamps the brush every half radius along the segment from the previous point.
        int radius = Mathf.Max(2, renderTexture.width / 30);
        float length = Vector3.Distance(from, point);
        // E.g. width 600 gives radius 20 and a stamp every 10 pixels; a 35-pixel move gives 1 + 3
        // = 4 stamps, the last on the new point.
        int steps = 1 + (int)(length / (radius * 0.5f));
        for (int i = 1; i <= steps; i++)
        {
            if (paintType == PaintType.DrawColorfulLine)
            {
                // Hue advances with distance drawn: 2 × width pixels of stroke add 1.
                m_Hue += length / steps / (renderTexture.width * 2f);
            }
            Color color = paintType == PaintType.DrawColorfulLine ? Color.HSVToRGB(m_Hue, 1, 1) : penColor;
            Stamp(Vector3.Lerp(from, point, i / (float)steps), radius, color);
        }
        // Applied once per call, after all stamps.
        renderTexture.Apply();
        m_LastPoint = point;
        m_Drawing = true;
    }

    void Stamp(Vector2 p, int radius, Color color)
    {
        int w = renderTexture.width, h = renderTexture.height;
        int cx = (int)p.x, cy = (int)p.y;
        for (int y = Mathf.Max(0, cy - radius); y <= Mathf.Min(h - 1, cy + radius); y++)
        {
            for (int x = Mathf.Max(0, cx - radius); x <= Mathf.Min(w - 1, cx + radius); x++)
            {
                if ((x - cx) * (x - cx) + (y - cy) * (y - cy) > radius * radius)
                {
                    continue;
                }
                // The mask is sampled at the scaled position, so a mask of another size still
                // lines up; alpha at or below 0.5 stays unpainted.
                if (maskTexture && maskTexture.GetPixel(x * maskTexture.width / w, y * maskTexture.height / h).a <= 0.5f)
                {
                    continue;
                }
                renderTexture.SetPixel(x, y, color);
            }
        }
    }

    public void EndDraw()
    {
        m_Drawing = false;
    }
}
