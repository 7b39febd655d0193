using Entitas;
using UnityEngine;

/// <summary>
/// Runs, once a frame, the systems that mirror the core pool's entities onto GameObjects.
/// </summary>
public class SystemController : MonoBehaviour
{
	Systems systems;

	public void Init()
	{
		systems = new Systems()
			.Add(new BoardSystem())
			.Add(new ViewSystem())
			.Add(new ShapeSystem())
			.Add(new RowFullSystem())
			.Add(new DestroySystem());
	}

	void Update()
	{
		systems.Execute();
	}
}
