// Stand-in for the game: the members the mod calls, plain; what it would show goes to the console.
using System;
using System.Collections.Generic;
using System.Linq;
using Verse.AI;

namespace Verse;

public class Def { public string defName; }

public class ThingDef : Def { public Type thingClass; public List<CompProperties> comps = new List<CompProperties>(); }

public static class DefDatabase<T> { public static List<T> AllDefs = new List<T>(); }

public struct IntVec3 { public int x, z; public IntVec3(int x, int z) { this.x = x; this.z = z; } }

public class Map { public List<Thing> things = new List<Thing>(); }

public class Thing
{
    public ThingDef def;
    public IntVec3 Position;
    public Map Map;
    public bool Destroyed;
    public virtual void SpawnSetup(Map map) { Map = map; map.things.Add(this); }
    public virtual void ExposeData() { }
    public virtual void Tick() { }
    public virtual string GetInspectString() => "";
}

public class ThingWithComps : Thing
{
    public List<ThingComp> comps = new List<ThingComp>();
    public T GetComp<T>() => comps.OfType<T>().FirstOrDefault();
}

public class Building : ThingWithComps { }

public class ThingComp { public CompProperties props; }

public class CompProperties { public Type compClass; }

public static class ThingMaker
{
    public static Thing MakeThing(ThingDef def)
    {
        ThingWithComps thing = (ThingWithComps)Activator.CreateInstance(def.thingClass);
        thing.def = def;
        foreach (CompProperties props in def.comps)
        {
            ThingComp comp = (ThingComp)Activator.CreateInstance(props.compClass);
            comp.props = props;
            thing.comps.Add(comp);
        }
        return thing;
    }
}

public static class GenSpawn { public static Thing Spawn(Thing thing, IntVec3 cell, Map map) { thing.Position = cell; thing.SpawnSetup(map); return thing; } }

public static class GenAdj
{
    public static IntVec3 RandomAdjacentCell8Way(IntVec3 c)
    {
        int cell = (Random.Shared.Next(8) + 5) % 9; // any of 3x3 but the centre, 4
        return new IntVec3(c.x + cell % 3 - 1, c.z + cell / 3 - 1);
    }
}

public class TickManager { public int TicksGame; }

public static class Find { public static TickManager TickManager = new TickManager(); }

public static class Log { public static void Error(string text) => Console.WriteLine("Error: " + text); }

// No language data: a key stands for itself.
public static class Translator { public static string Translate(this string key) => key; }

// A save is a table of values by key.
public static class Scribe_Values
{
    public static bool loading;
    public static Dictionary<string, object> values = new Dictionary<string, object>();

    /// <summary>
    /// When saving this always writes, unlike RimWorld, which leaves out a value equal to
    /// defaultValue unless forceSave is set.
    /// </summary>
    public static void LookValue<T>(ref T value, string label, T defaultValue, bool forceSave)
    {
        if (!loading) values[label] = value;
        else value = values.TryGetValue(label, out object saved) ? (T)saved : defaultValue;
    }
}

public enum Danger { Deadly }

// With no paths here, every thing on the map is in reach.
public static class GenClosest
{
    public static Thing ClosestThingReachable(IntVec3 root, Map map, ThingRequest thingReq, PathEndMode peMode, TraverseParms traverseParams, float maxDistance, Predicate<Thing> validator, IEnumerable<Thing> customGlobalSearchSet, int searchRegionsMax, bool forceGlobalSearch)
    {
        // maxDistance is ignored here, unlike RimWorld, which passes over things beyond it.
        return map.things.Where(t => t.def == thingReq.singleDef && validator(t)).MinBy(t => Math.Pow(t.Position.x - root.x, 2) + Math.Pow(t.Position.z - root.z, 2));
    }
}

public struct ThingRequest { public ThingDef singleDef; public static ThingRequest ForDef(ThingDef def) => new ThingRequest { singleDef = def }; }

public class BodyPartDef : Def { public bool vital; }

public class BodyPartRecord
{
    public BodyPartDef def;
    public List<BodyPartRecord> parts = new List<BodyPartRecord>();
    public IEnumerable<BodyPartRecord> WithInnerParts => parts.SelectMany(p => p.WithInnerParts).Prepend(this);
}

public class BodyDef { public BodyPartRecord corePart; public IEnumerable<BodyPartRecord> AllParts => corePart.WithInnerParts; }

public class RaceProperties { public BodyDef body; }

public class Pawn : ThingWithComps
{
    public RaceProperties RaceProps = new RaceProperties();
    public Pawn_HealthTracker health = new Pawn_HealthTracker();
    public bool Dead => health.hediffSet.hediffs.Any(h => h is Hediff_MissingPart && h.Part.def.vital);
}

public class Pawn_HealthTracker { public HediffSet hediffSet = new HediffSet(); }

public class HediffSet
{
    public List<Hediff> hediffs = new List<Hediff>();
    public bool PartIsMissing(BodyPartRecord part) => hediffs.Any(h => h is Hediff_MissingPart && h.Part == part);
    public void AddDirect(Hediff hediff, object dinfo) => hediffs.Add(hediff);
}

public class HediffDef { public Type hediffClass; }

public class Hediff { public BodyPartRecord Part; }

public class Hediff_MissingPart : Hediff { public bool IsFresh; }

/// <summary>
/// Here pawn and part are ignored and Part stays null, so callers must set it, unlike RimWorld,
/// which sets the hediff's def, pawn and part.
/// </summary>
public static class HediffMaker { public static Hediff MakeHediff(HediffDef def, Pawn pawn, BodyPartRecord part) => (Hediff)Activator.CreateInstance(def.hediffClass); }

public class SoundDef : Def { public static SoundDef Named(string defName) => new SoundDef { defName = defName }; }

public struct TargetInfo { public TargetInfo(IntVec3 cell, Map map, bool allowNullMap) { } }
