using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// An on-screen button that invokes onHold every frame while it is pressed.
/// </summary>
public class ButtonHoldDown : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public UnityEvent onHold = new UnityEvent();

	bool isHolding;

	public void OnPointerDown(PointerEventData eventData)
	{
		isHolding = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isHolding = false;
	}

	/// <summary>
	/// Stops the invoking until the next press.
	/// </summary>
	public void CancelHold()
	{
		isHolding = false;
	}

	void Update()
	{
		if (isHolding)
		{
			onHold.Invoke();
		}
	}
}
