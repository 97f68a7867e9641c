/*
 * While the character talks, casts a ray from the mouse each frame. When the ray hits a collider
 * tagged GunmanFace, this mesh moves to the mouse point and is shown, and a left click there stops
 * the speech. In every other case the mesh is hidden. The string s only gathers position and tag
 * text.
 */
using UnityEngine;

public class StopTalkingText : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
		MMD4M_LipSync mmd4mLipSync = GameObject.FindWithTag ("Gunman").GetComponent<MMD4M_LipSync> ();
		// When the character is silent, the mesh is hidden and no ray is cast.
		if (!mmd4mLipSync.isTalking) {
			this.gameObject.GetComponent<MeshRenderer> ().enabled = false;
			return;
		}

		string s = string.Empty;
		Vector3 vecMouse = Input.mousePosition;
		// A z of 10 places the world point 10 units in front of the camera for ScreenToWorldPoint;
		// ScreenPointToRay uses only x and y.
		vecMouse.z = 10f;
		RaycastHit hit;
		bool b = Physics.Raycast(Camera.main.ScreenPointToRay(vecMouse), out hit);
		s += "b=" + b;
		if (b) {
			s += "vecMouse.x=" + vecMouse.x + ",y=" + vecMouse.y + "\nhit.collider.tag=" + hit.collider.tag;
			if (hit.collider.tag == "GunmanFace") {
				//ワールド座標↔スクリーン座標
				// マウスの位置、出した箇所
				Vector3 screenPos = Camera.main.ScreenToWorldPoint(vecMouse);
				// 出す座標を移動
				transform.position = screenPos;
				// 見れるようにする
				this.gameObject.GetComponent<MeshRenderer> ().enabled = true;
				s += "vecMouse.x=" + vecMouse.x + ",y=" + vecMouse.y
				+ "screenPos.x=" + screenPos.x + ",y=" + screenPos.y
					+ "\nhit.collider.tag=" + hit.collider.tag;
				// GetMouseButtonDown is true only in the frame the button goes down, so holding
				// the button calls Stop once.
				if (Input.GetMouseButtonDown(0)) {
					mmd4mLipSync.Stop ();
				}
			} else {
				this.gameObject.GetComponent<MeshRenderer> ().enabled = false;
			}
		} else {
			this.gameObject.GetComponent<MeshRenderer> ().enabled = false;
		}
	}
}
