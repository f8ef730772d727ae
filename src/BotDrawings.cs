/*
 * A fixed set of pixel drawings held in one public field of a component. Each drawing is one flat
 * Color array, and the list is built entirely by the field initializer. The component has no
 * methods, so every BotDrawings instance starts with the same two drawings, and nothing in this
 * class changes them afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bots' looks: each drawing is 100 colours, a 10 by 10 grid, pasted from
/// EditMode.OutputCurrent.
/// </summary>
public class BotDrawings : MonoBehaviour {

	/// <summary>
	/// Two drawings, both fully opaque (alpha is 1 in every entry), with the same layout. Each has
	/// one base colour, plus a second colour in six cells of the fourth source line (entries 2 to
	/// 7) and two cells of the seventh (entries 3 and 6). The first drawing is red with black
	/// cells; the second is blue with white ones. Each source line holds ten colours, so the entry
	/// at position c on source line r, counting from 0, has flat index r*10+c. For example, the
	/// marked cells sit at indices 32 to 37, 63 and 66. The initializer runs once per component
	/// instance, so every component gets its own list and arrays.
	/// </summary>
	public List<Color[]> drawingList = new List<Color[]> {
		new Color[] {
			new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f),
			new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f),
			new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f),
			new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(0f,0f,0f,1f), new Color(0f,0f,0f,1f), new Color(0f,0f,0f,1f), new Color(0f,0f,0f,1f), new Color(0f,0f,0f,1f), new Color(0f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f),
			new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f),
			new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f),
			new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(0f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(0f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f),
			new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f),
			new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f),
			new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f), new Color(1f,0f,0f,1f)
		},
		new Color[] {
			new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f),
			new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f),
			new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f),
			new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(1f,1f,1f,1f), new Color(1f,1f,1f,1f), new Color(1f,1f,1f,1f), new Color(1f,1f,1f,1f), new Color(1f,1f,1f,1f), new Color(1f,1f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f),
			new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f),
			new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f),
			new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(1f,1f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(1f,1f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f),
			new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f),
			new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f),
			new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f), new Color(0f,0f,1f,1f)
		}
	};
}
