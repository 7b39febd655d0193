// Stand-in for the Entitas library: a pool of entities that hold components by index, and systems
// run in order. The typed members (AddPosition, hasView ...) are the project's generated code.
using System.Collections.Generic;

namespace Entitas
{
	public interface IComponent { }

	public interface IExecuteSystem
	{
		void Execute();
	}

	public class Systems
	{
		List<IExecuteSystem> systems = new List<IExecuteSystem>();

		public Systems Add(IExecuteSystem system)
		{
			systems.Add(system);
			return this;
		}

		public void Execute()
		{
			foreach (var system in systems)
			{
				system.Execute();
			}
		}
	}

	public class Pool
	{
		int totalComponents;
		List<Entity> entities = new List<Entity>();

		public Pool(int totalComponents) => this.totalComponents = totalComponents;

		public Entity CreateEntity()
		{
			var entity = new Entity(totalComponents);
			entities.Add(entity);
			return entity;
		}

		public void DestroyEntity(Entity entity)
		{
			entity.isEnabled = false;
			entities.Remove(entity);
		}

		public Entity[] GetEntities() => entities.ToArray();
	}

	public partial class Entity
	{
		IComponent[] components;

		public Entity(int totalComponents) => components = new IComponent[totalComponents];

		public bool isEnabled { get; internal set; } = true;

		public Entity AddComponent(int index, IComponent component) => ReplaceComponent(index, component);

		// A null component removes it.
		public Entity ReplaceComponent(int index, IComponent component)
		{
			components[index] = component;
			return this;
		}

		public IComponent GetComponent(int index) => components[index];

		public bool HasComponent(int index) => components[index] != null;
	}
}
