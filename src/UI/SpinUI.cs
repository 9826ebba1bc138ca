using UnityEngine;

public class SpinUI : MonoBehaviour
{
	public float spinSpeed;

	// Update is called once per frame
	public void Update ()
	{
		transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (0, 360, Mathf.Repeat (Time.unscaledTime * spinSpeed, 1f)));
	}
}
