/*
 * Shows an arrow count on a TextMesh, writing only the total.
 */
using UnityEngine;

public class ArrowCountDisplay : MonoBehaviour {
    
	public TextMesh textMesh;
	
	public void UpdateArrowCount(int current, int total)
	{
		textMesh.text = total.ToString();
	}
}
