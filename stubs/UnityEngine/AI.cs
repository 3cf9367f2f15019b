// Stand-in for the Unity engine, written for this project: not the engine.
// Navigation is engine data (the baked mesh); the agent is only a component to enable or disable.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}
