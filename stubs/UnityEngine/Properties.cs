// Stand-in for the Unity engine: the assemblies of the game stand-in and the mod libraries may reach its internals.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("assembly_valheim")]
[assembly: InternalsVisibleTo("BepInEx")]
[assembly: InternalsVisibleTo("ModLibs")]
