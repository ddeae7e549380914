// Stand-in for the game's colony types that the mod calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace RimWorld;

public class Building_Casket : Building
{
    private List<Thing> innerContainer = new List<Thing>();
    public List<Thing> GetInnerContainer() => innerContainer;
    public bool HasAnyContents => innerContainer.Count > 0;
    public Thing ContainedThing => innerContainer.FirstOrDefault();

    public bool TryAcceptThing(Thing thing)
    {
        if (HasAnyContents) return false;
        thing.Map?.things.Remove(thing);
        innerContainer.Add(thing);
        return true;
    }

    public void Open()
    {
        foreach (Thing thing in innerContainer) GenSpawn.Spawn(thing, Position, Map);
        innerContainer.Clear();
    }
}

public class CompPowerTrader : ThingComp { public bool PowerOn; }

public class CompProperties_Power : CompProperties { }

public static class ThingDefOf { public static ThingDef FilthBlood = new ThingDef { defName = "FilthBlood" }; }

public static class HediffDefOf { public static HediffDef MissingBodyPart = new HediffDef { hediffClass = typeof(Hediff_MissingPart) }; }

public enum PawnExecutionKind { OrganHarvesting }

/// <summary>
/// Here every call spawns one new thing and count is ignored, unlike RimWorld, where filth dropped
/// on the same kind of filth thickens it.
/// </summary>
public static class FilthMaker { public static void MakeFilth(IntVec3 c, Map map, ThingDef filthDef, int count) => GenSpawn.Spawn(new Thing { def = filthDef }, c, map); }

// Hediffs here carry no things.
public static class MedicalRecipesUtility
{
    /// <summary>
    /// Unlike RimWorld, which also gives false for a dead pawn, this never checks Dead.
    /// </summary>
    public static bool IsClean(Pawn pawn, BodyPartRecord part) => !pawn.health.hediffSet.hediffs.Any(h => h.Part == part);

    public static void SpawnNaturalPartIfClean(Pawn pawn, BodyPartRecord part, IntVec3 pos, Map map)
    {
        if (IsClean(pawn, part)) GenSpawn.Spawn(new Thing { def = new ThingDef { defName = part.def.defName } }, pos, map);
    }

    public static void SpawnThingsFromHediffs(Pawn pawn, BodyPartRecord part, IntVec3 pos, Map map) { }
}

public static class ThoughtUtility
{
    public static void GiveThoughtsForPawnExecuted(Pawn victim, PawnExecutionKind kind) => Console.WriteLine("Thoughts: executed, " + kind);
    public static void GiveThoughtsForPawnOrganHarvested(Pawn victim) => Console.WriteLine("Thoughts: organs harvested");
}
