/*
 * Gives the attached Text a vertical two-color gradient by recoloring every vertex of its mesh.
 * ModifyMesh copies the vertices out of the VertexHelper and finds their lowest and highest y. It
 * turns each vertex's y into a 0–1 fraction of that span, gets the color from CenterColor, and
 * writes the vertex back at the same index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/TextGradient")]
[RequireComponent(typeof(Text))]
public class Gradient : BaseMeshEffect
{
    [SerializeField]
    public Color32 topColor = Color.white;
    [SerializeField]
    public Color32 bottomColor = Color.black;

    [Range(0f, 1f)]
    public float center = 0.5f;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        int count = vh.currentVertCount;
        if (count == 0)
            return;

        List<UIVertex> vertexList = new List<UIVertex>();
        for (int i = 0; i < count; i++)
        {
            UIVertex vertex = new UIVertex();
            vh.PopulateUIVertex(ref vertex, i);
            vertexList.Add(vertex);
        }
        // Both extremes start from vertex 0, so one pass with else-if still finds them. Despite
        // the names, bottomY ends as the largest y and topY as the smallest.
        float bottomY = vertexList[0].position.y;
        float topY = vertexList[0].position.y;

        for (int i = 0; i < count; i++)
        {
            float y = vertexList[i].position.y;
            if (y > bottomY)
            {
                bottomY = y;
            }
            else if (y < topY)
            {
                topY = y;
            }
        }

        float height = bottomY - topY;

        Color32 color = new Color32();
        for (int i = 0; i < count; i++)
        {
            UIVertex vertex = vertexList[i];
            // The fraction is 0 at the lowest vertex and 1 at the highest. For example, y=15 in a
            // span of 10..30 gives 0.25.
            color = CenterColor(bottomColor, topColor, (vertex.position.y - topY) / height);
            vertex.color = color;

            vh.SetUIVertex(vertex, i);
        }
    }

    Color32 CenterColor(Color32 bc, Color32 tc, float time)
    {
        if (center == 0)
            return bc;
        else if (center == 1)
            return tc;

        Color32 middle = Color32.Lerp(bottomColor, topColor, 0.5f);
        Color32 color = tc;
        // center is where the 50/50 mix of the two colors lands. With center 0.4, a time of 0.2
        // sits halfway between bottomColor and that mix.
        if (time < center)
        {
            color = Color32.Lerp(bottomColor, middle, time / center);
        }
        else
        {
            color = Color32.Lerp(middle, topColor, (time - center) / (1 - center));
        }
        return color;
    }
}
