/*
 * Draws a RawImage texture as a rounded rectangle using a triangle fan. The fan has a centre
 * vertex and perimeter points taken from a circle whose radius is cornerSize times half the
 * shorter side. That circle is split into four quarter arcs, and each arc is pushed out to its own
 * corner. Each vertex's UV comes from its position within the rect, so the texture is cropped
 * rather than stretched.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[AddComponentMenu ("UI/Rectangle Image")]
public class RectangleImage : RawImage {
	[Tooltip("圆角大小")]
	[Range(0,1)]
	public float cornerSize = 1;

	/// <summary>
	/// This value is overwritten on every mesh rebuild, so anything set in the Inspector is
	/// ignored.
	/// </summary>
	public int segements;

	protected override void OnPopulateMesh (VertexHelper vh)
	{
		Texture tex = mainTexture;
		vh.Clear ();

		if (tex != null) {
			var r = GetPixelAdjustedRect ();
			var v = new Vector4 (r.x, r.y, r.x + r.width, r.y + r.height);
			// Vertices
			Vector2 center = new Vector2((v.x+v.z)*0.5f,(v.y+v.w)*0.5f);
			float w = rectTransform.rect.width;
			float h = rectTransform.rect.height;
			// For a 200×100 rect with cornerSize 1, the radius is 50.
			float radius = ((w<h)?w:h)/2*cornerSize;

			// With radius 50 this gives 12*4+4 = 52. The result is always a multiple of 4 and at
			// least 4, so each quadrant gets an equal number of points.
			segements = ((int)radius/4)*4+4;

			float dAgngle = 2*Mathf.PI / segements;
			float angle = 0;
			UIVertex vertex;
			int segements2 = segements + 1;
			Vector2 pos = center;

			vertex = new UIVertex();
			vertex.color = this.color;
			vertex.position = pos;
			vertex.uv0 = new Vector4((float)0.5, (float)0.5);
			vh.AddVert(vertex);

			List<Vector2> points = new List<Vector2>();
			for (int i = 0; i < segements; i++)
			{
				var cos = Mathf.Cos(angle);
				var sin = Mathf.Sin(angle);

				pos = new Vector2 (cos*radius,sin*radius);
				angle += dAgngle;

				points.Add(pos);
				// When the corners are not fully round, points lying on an axis are doubled. Each
				// adjacent corner arc then keeps its own endpoint, and the straight edge runs
				// between the two copies.
				if(!Mathf.Approximately(cornerSize, 1) && Mathf.Abs(cos*sin) < 0.01f)
				{
					segements2++;
					points.Add(pos);
				}
			}

			if(!Mathf.Approximately(cornerSize, 1))
			{
				// Moving the first angle-0 point to the end makes the list start and end on that
				// axis, which keeps the quarter boundaries aligned.
				points.Add(points[0]);
				points.RemoveAt(0);
			}
			var dis = new Vector2 (w / 2, h / 2) - Vector2.one * radius;
			var disVer = new Vector2[] { dis, new Vector2 (-dis.x, dis.y), -dis, new Vector2 (dis.x, -dis.y) };
			for (int i = 0; i < segements2-1; i++) {
				// Dividing the index by the quarter length selects a corner offset. With w 200, h
				// 100 and radius 50, dis is (50,0), so each arc moves sideways only.
				points [i] = points [i] + disVer [i / ((segements2 - 1) / 4)] + center;
			}

			for (int i = 0; i < points.Count; i++) {
				vertex = new UIVertex ();
				vertex.color = this.color;
				vertex.position = points [i];
				vertex.uv0 = new Vector4 ((vertex.position.x - center.x + w * 0.5f) / w, (vertex.position.y - center.y + h * 0.5f) / h);
				vh.AddVert (vertex);
			}

			for (int i = 1; i < segements2-1; i++) {
				vh.AddTriangle (i, 0, i + 1);
			}

			// This closing triangle joins the last perimeter vertex back to the first.
			vh.AddTriangle (segements2-1, 0,1);
		}
	}
}
