/*
 * Runs one harvesting cycle from start to finish on a small map, with the command-line arguments
 * as the part list of a newly built casket def. It spawns two caskets and two pawns, checks which
 * casket FindAnatomytFor returns before and after one is filled, then ticks the filled casket
 * through powered, unpowered and powered phases. After that it copies the casket's saved values
 * into a fresh casket through Scribe_Values and ticks until the casket is empty. Every step shares
 * static state: DefDatabase, Find.TickManager and Scribe_Values.values.
 */
using System;
using System.Linq;
using RimWorld;
using TALBELIO;
using Verse;

// Plays the game's part; the arguments are the body parts to harvest.
public static class Program
{
    public static void Main(string[] args)
    {
        Map map = new Map();
        ThingDef def = MakeCasketDef(args);
        // The pawns stand at x = 0, so the casket at 5 is 25 away in squared distance and the
        // other is 400 away.
        Building_Anatomy casket = Spawn(def, 5, map), other = Spawn(def, 20, map);
        Pawn pawn = Spawn(MakePawn(), 0, map), doctor = Spawn(MakePawn(), 0, map);
        Console.WriteLine("Nearest: " + (Building_Anatomy.FindAnatomytFor(pawn, doctor) == casket));
        casket.TryAcceptThing(pawn);
        Console.WriteLine("Then: " + (Building_Anatomy.FindAnatomytFor(doctor, doctor) == other));
        // The three phases add up to 1560 game ticks, and only the middle one is unpowered.
        foreach ((bool power, int ticks) in new[] { (true, 600), (false, 600), (true, 360) })
        {
            // The power comp is the first entry in the def's comps, so GetComp finds it.
            casket.GetComp<CompPowerTrader>().PowerOn = power;
            Run(ticks, casket);
            Console.WriteLine($"Power {power}, {ticks} ticks: {casket.GetInspectString()}");
        }
        // A separate Map keeps this casket out of the tally printed for map, which shows
        // AnatomyCasket x2.
        Building_Anatomy loaded = Spawn(def, 0, new Map());
        // Saving must come before loading: with loading false, ExposeData writes into the shared
        // table, and with loading true it reads that table back.
        Scribe_Values.loading = false;
        casket.ExposeData();
        Scribe_Values.loading = true;
        loaded.ExposeData();
        Console.WriteLine("Saved: " + casket.GetInspectString() + ", loaded: " + loaded.GetInspectString());
        while (casket.HasAnyContents) Run(1, casket);
        Console.WriteLine("Opened: " + casket.GetInspectString());
        Console.WriteLine("Map: " + string.Join(", ", map.things.GroupBy(t => t.def.defName).Select(g => g.Key + " x" + g.Count())));
        // Dead is true only when a missing-part hediff sits on a vital part, which here means the
        // Heart.
        Console.WriteLine("Missing: " + string.Join(", ", pawn.health.hediffSet.hediffs.Select(h => h.Part.def.defName)) + "; dead: " + pawn.Dead);
    }

    // The def in Defs/, as the game enters it.
    public static ThingDef MakeCasketDef(params string[] parts)
    {
        ThingDef def = new ThingDef { defName = "AnatomyCasket", thingClass = typeof(Building_Anatomy) };
        // The power comp is comps[0] and the anatomy props are comps[1], and a test swaps out
        // comps[1] by that index.
        def.comps.Add(new CompProperties_Power { compClass = typeof(CompPowerTrader) });
        def.comps.Add(new CompProperties_AnatomyBuilding { bodyPartsToAffect = parts.ToList() });
        // Each call adds another def to the list, so repeated calls leave duplicates.
        DefDatabase<ThingDef>.AllDefs.Add(def);
        return def;
    }

    public static T Spawn<T>(T thing, int x, Map map) where T : Thing => (T)GenSpawn.Spawn(thing, new IntVec3(x, 0), map);

    /// <summary>
    /// The cast throws InvalidCastException unless def.thingClass makes a Building_Anatomy.
    /// </summary>
    public static Building_Anatomy Spawn(ThingDef def, int x, Map map) => Spawn((Building_Anatomy)ThingMaker.MakeThing(def), x, map);

    public static Pawn MakePawn()
    {
        // AllParts yields the torso first and then these eight in order, so ElementAt(1) is the
        // Heart and both Lung records come from one name.
        BodyPartRecord torso = new BodyPartRecord { def = new BodyPartDef { defName = "Torso" } };
        foreach (string name in new[] { "Heart", "Lung", "Lung", "Kidney", "Kidney", "Liver", "Stomach", "Neck" })
            torso.parts.Add(new BodyPartRecord { def = new BodyPartDef { defName = name, vital = name == "Heart" } });
        Pawn pawn = new Pawn { def = new ThingDef { defName = "Human" } };
        pawn.RaceProps.body = new BodyDef { corePart = torso };
        return pawn;
    }

    public static void Run(int ticks, params Thing[] things)
    {
        for (int i = 0; i < ticks; i++)
        {
            // The game clock moves forward before any thing ticks, so each Tick sees the new
            // TicksGame.
            Find.TickManager.TicksGame++;
            foreach (Thing thing in things) thing.Tick();
        }
    }
}
