// Stand-in for NGUI's UICenterOnChild: remembers the child it centres on and reports it through onCenter (nothing scrolls).
using UnityEngine;

[StandIn]
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	public GameObject centeredObject { get; private set; }

	public void CenterOn(Transform target)
	{
		centeredObject = target == null ? null : target.gameObject;
		if (centeredObject != null && onCenter != null) onCenter(centeredObject);
	}
}
