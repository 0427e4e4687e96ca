using UnityEngine;
using System;

/// <summary>
/// The circle's countdown: a filled sector of the circle, drawn on this child's mesh.
/// </summary>
public class Timer : MonoBehaviour
{
	public float Radius = 1.0f;

	public void SetMaterial(Material material)
	{
		GetComponent<Renderer>().material = material;
	}

	// Fills that fraction of a full turn, clockwise from the top, fanned out from the centre
	// as Circle.GenerateCircleMesh builds its fan.
	public void SetTime(float time)
	{
		float fraction = Mathf.Clamp(time, 0.0f, 1.0f);
		int numberOfSegments = 64;
		Vector3[] vertices = new Vector3[numberOfSegments + 2];
		int[] indexArray = new int[3 * numberOfSegments];

		for (int i = 0; i <= numberOfSegments; i++)
		{
			double angle = 2 * Math.PI * fraction * i / numberOfSegments;
			vertices[i + 1] = new Vector3(Radius * (float)Math.Sin(angle), Radius * (float)Math.Cos(angle), 0);
			if (i < numberOfSegments)
			{
				indexArray[3 * i + 0] = 0;
				indexArray[3 * i + 1] = i + 1;
				indexArray[3 * i + 2] = i + 2;
			}
		}

		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter.sharedMesh == null)
		{
			filter.sharedMesh = new Mesh();
		}
		Mesh mesh = filter.sharedMesh;
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.triangles = indexArray;
		mesh.uv = new Vector2[vertices.Length];
	}
}
