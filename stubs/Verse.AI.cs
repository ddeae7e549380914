// Stand-in for the game's pathing types.
namespace Verse.AI;

public enum PathEndMode { InteractionCell }

public enum TraverseMode { PassDoors }

public struct TraverseParms { public static TraverseParms For(Pawn pawn, Danger maxDanger, TraverseMode mode, bool canBash) => new TraverseParms(); }
