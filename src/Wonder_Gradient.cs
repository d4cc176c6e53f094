/*
 * Recolors every vertex of a UI graphic's mesh with a vertical gradient, from bottomColor at the
 * lowest vertex to topColor at the highest. ModifyMesh copies the vertex stream out, ApplyGradient
 * rewrites each vertex's color in that list, and the list is written back as a triangle stream.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


[AddComponentMenu("UI/Effects/Wonder_Gradient")]
public class Wonder_Gradient : BaseMeshEffect
{
    [SerializeField] private Color32 topColor = Color.white;
    [SerializeField] private Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {
        if(!IsActive())
        {
            return;
        }


        List<UIVertex> vertexList = new List<UIVertex>();
        vh.GetUIVertexStream(vertexList);

        int count = vertexList.Count;
        ApplyGradient(vertexList, 0, count);

        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexList);
        
    }

    private void ApplyGradient(List<UIVertex> vertexList, int start, int end)
    {
        if (end <= start)
        {
            return;
        }

        float minY = vertexList[0].position.y;
        float maxY = vertexList[0].position.y;

        for(int i= start; i < end; i++)
        {
            float y = vertexList[i].position.y;
            if (y > maxY)
            {
                maxY = y;
            }
            else if(y < minY)
            {
                minY = y;
            }
        }

        // The blend factor is the vertex's height above minY divided by localHeight. For example,
        // y values from -10 to 30 give a height of 40, so a vertex at 10 gets 0.5, halfway between
        // the two colors.
        float localHeight = maxY - minY;

        for(int i=start; i < end; i++)
        {
            UIVertex vertex = vertexList[i];

            vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - minY) / localHeight);
            vertexList[i] = vertex;
        }
    }
}
