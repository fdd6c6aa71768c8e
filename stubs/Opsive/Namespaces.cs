// Stand-in for namespaces of Opsive Third Person Controller that the game imports without using a type from them.
namespace Opsive.ThirdPersonController.Audio { }
namespace Opsive.ThirdPersonController.Abilities.Items { }
