/*
 * Checks the example program and the mod by running Program.Main with chosen part lists and
 * matching the captured console text against expected lines. Some tests instead spawn caskets
 * directly, check the shipped def file and texture, or measure the circle mesh and triangulator
 * output by summing triangle areas. Every run adds to the same static def list, save table and
 * tick counter, so expectations are written to hold whatever ran before.
 */
using System;
using System.IO;
using System.Linq;
using TALBELIO;
using UnityEngine;
using Verse;
using Xunit;
using static Program;

// One class: tests sharing the game's static state run one at a time.
public class Tests
{
    private readonly StringWriter console = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a fresh writer, but
    /// Console.SetOut changes the output for the whole process.
    /// </summary>
    public Tests() => Console.SetOut(console);

    private string Example(params string[] parts)
    {
        Main(parts);
        return console.ToString();
    }

    [Fact]
    public void DefRegistersThePoweredCasket()
    {
        // Four levels up from the test output folder (for example tests/bin/Debug/<framework>) is
        // the repository root.
        string def = File.ReadAllText("../../../../Defs/ThingDefs/Buildings_Anatomy.xml");
        foreach (string tag in new[] { "thingClass>TALBELIO.Building_Anatomy<", "tickerType>Normal<", "hasInteractionCell>true<", "compClass>CompPowerTrader<", "\"TALBELIO.CompProperties_AnatomyBuilding\"", "li>Heart<" })
            Assert.Contains(tag, def);
        Assert.True(File.Exists("../../../../Textures/Things/Building/AnatomyCasket.png"));
    }

    [Fact]
    public void SpawnTakesThePartsFromItsPropsOrLogsTheError()
    {
        ThingDef def = MakeCasketDef("Heart");
        Assert.Equal(new[] { "Heart" }, Spawn(def, 0, new Map()).bodyPartsToAffect);
        // A plain CompProperties in the anatomy slot leaves the part list null and writes exactly
        // one error line.
        def.comps[1] = new CompProperties { compClass = typeof(Comp_AnatomyBuilding) };
        Assert.Null(Spawn(def, 0, new Map()).bodyPartsToAffect);
        Assert.Equal("Error: Anatomy definition not of type \n", console.ToString());
    }

    [Fact]
    public void CycleHarvestsTheListedPartsThenOpens()
    {
        string output = Example("Heart", "Lung");
        // Splitting on a substring gives one more piece than it has occurrences, so 2 means the
        // sound played exactly once.
        Assert.Equal(2, output.Split("Sound: DeadfallSpring").Length);
        Assert.EndsWith("executed, OrganHarvesting\nOpened: 处理进度: 0%\nMap: AnatomyCasket x2, Human x2, FilthBlood x31, Heart x1, Lung x2\n"
            + "Missing: Heart, Lung, Lung, Kidney, Kidney, Liver, Stomach, Neck; dead: True\n", output);
    }

    [Fact]
    public void CycleSkipsMissingPartsAndAnEmptyListLeavesTheTorso()
    {
        // With no parts listed, nothing is spawned or marked missing and the pawn lives, so the
        // harvested thought is given instead of the executed one.
        Assert.EndsWith("organs harvested\nOpened: 处理进度: 0%\nMap: AnatomyCasket x2, Human x2, FilthBlood x31\nMissing: ; dead: False\n", Example());
        Map map = new Map();
        Building_Anatomy casket = Spawn(MakeCasketDef("Heart", "Liver"), 0, map);
        casket.GetComp<RimWorld.CompPowerTrader>().PowerOn = true;
        Pawn pawn = MakePawn();
        // Element 1 of AllParts is the Heart, so it is marked missing before the cycle starts.
        pawn.health.hediffSet.AddDirect(new Hediff_MissingPart { Part = pawn.RaceProps.body.AllParts.ElementAt(1) }, null);
        casket.TryAcceptThing(pawn);
        // 31 × 60 = 1860 ticks, all powered.
        Run(31 * 60, casket);
        // Only the Liver is spawned, with the filth just before it, because the Heart was already
        // missing.
        Assert.Equal(new[] { "FilthBlood", "Liver" }, map.things.TakeLast(2).Select(t => t.def.defName));
    }

    [Fact]
    public void UnpoweredCasketKeepsItsProgress() => Assert.Contains("30%\nPower False, 600 ticks: 处理进度: 30%", Example());

    [Fact]
    public void InspectStringShowsTheShareOf3000() => Assert.Contains("360 ticks: 处理进度: 50%", Example());

    [Fact]
    public void ProgressIsSavedAndLoadedUnderItsKey()
    {
        Assert.Contains("Saved: 处理进度: 50%, loaded: 处理进度: 50%", Example());
        // 1500 out of 3000 is the 50% shown, and it is stored boxed as a float, so a double or an
        // int would not compare equal.
        Assert.Equal(1500f, Scribe_Values.values["进度"]);
    }

    [Fact]
    public void FindGivesTheNearestEmptyCasketOrNull()
    {
        Assert.StartsWith("Nearest: True\nThen: True", Example());
        Map map = new Map();
        Spawn(MakeCasketDef(), 0, map).TryAcceptThing(MakePawn());
        Pawn pawn = Spawn(MakePawn(), 1, map);
        Assert.Null(Building_Anatomy.FindAnatomytFor(pawn, pawn));
    }

    // The area covered, each triangle clockwise.
    private static float Area(Vector2[] p, int[] indices) => indices.Chunk(3).Sum(t =>
    {
        Vector2 a = p[t[0]], b = p[t[1]], c = p[t[2]];
        // This is twice the signed area, and it is negative for clockwise order: (0,0), (0,1),
        // (1,0) gives 0·0 − 1·1 = −1, which is an area of 0.5.
        float twice = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        Assert.True(twice < 0);
        return -twice / 2;
    });

    [Fact]
    public void CircleMeshIsAFlatDiscFacingUpBuiltOnce()
    {
        Mesh mesh = TALBELIO.Graphics.CircleMesh;
        // Every vertex has y = 0, so the disc lies flat in the x–z plane.
        Assert.Equal((92, 92, 0f), (mesh.vertices.Length, mesh.uv.Length, mesh.vertices.Max(v => Math.Abs(v.y))));
        // Equal after rounding to three decimals, just under π.
        Assert.Equal(3.139, Area(mesh.vertices.Select(v => new Vector2(v.x, v.z)).ToArray(), mesh.triangles), 3);
        // A second read must return the same object, not a new mesh.
        Assert.Same(mesh, TALBELIO.Graphics.CircleMesh);
    }

    [Fact]
    public void TriangulatorCoversAConcavePolygonEitherWay()
    {
        // An L of area 3, counter-clockwise, then clockwise.
        Vector2[] l = { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };
        foreach (Vector2[] points in new[] { l, l.Reverse().ToArray() })
        {
            // Six corners give four triangles, or 12 indices, and the Area assertion requires each
            // one to come out clockwise whichever way the input runs.
            int[] indices = new Triangulator(points).Triangulate();
            Assert.Equal((12, 3f), (indices.Length, Area(points, indices)));
        }
    }
}
