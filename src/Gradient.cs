using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Sample Gradient effect.
/// Attach to UI element to display.
/// </summary>
[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseVertexEffect
{
		[SerializeField] private Color32 topColor = Color.white;        // Gradient start color (default white)
		[SerializeField] private Color32 bottomColor = Color.black;     // Gradient end color (default black)

		public override void ModifyVertices(List<UIVertex> vertexList)
		{
				if (!IsActive())
				{
						return;
				}

				var count = vertexList.Count;
				if (count == 0)
				{
						return;
				}
				// Doesn't account for pivot of other than 0.5. Yet
				float bottomY = vertexList[0].position.y;		// Bottom most position
				float topY = vertexList[0].position.y;			// Top most position

				for (int i = 1; i < count; i++)
				{
						float y = vertexList[i].position.y;
						if (y > topY)
						{
								topY = y;
						}
						else if (y < bottomY)
						{
								bottomY = y;
						}
				}

				float uiElementHeight = topY - bottomY;

				for (int i = 0; i < count; i++)
				{
						UIVertex uiVertex = vertexList[i];
						uiVertex.color = ((uiVertex.position.y - bottomY) / uiElementHeight <= 0.5 ? bottomColor : topColor);
						vertexList[i] = uiVertex;
				}
		}
}
