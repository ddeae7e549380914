/*
 * Runs a powered casket that, once something is inside, advances a timer every 60 ticks, removes
 * configured body parts from a contained pawn near the end of the timer, and then opens.
 * SpawnSetup has to run first: it caches the power comp and copies the list of part def names from
 * the comp properties, and Tick reads that list when it harvests. Tick starts a run when contents
 * appear, adds 100 progress per powered cycle, harvests at 2900, and opens and resets at 3000.
 * FindAnatomytFor is a static search for an empty, reachable casket of any def that uses this
 * class.
 */
using RimWorld;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Verse;
using Verse.AI;
using Verse.Sound;

namespace TALBELIO
{
    public class Building_Anatomy : Building_Casket
    {
        /// <summary>
        /// Grows by 100 per powered 60-tick cycle, so a full run is 30 cycles.
        /// </summary>
        private float progress;//处理进度
        private bool isrunning = false;//是否正在进行

        //Power
        private CompPowerTrader powerComp;

        public List<string> bodyPartsToAffect;

        public override void SpawnSetup(Map map)
        {
            base.SpawnSetup(map);
            powerComp = base.GetComp<CompPowerTrader>();

            // The part list lives on the comp properties, so a def using this building needs
            // CompProperties_AnatomyBuilding for bodyPartsToAffect to be set.
            Comp_AnatomyBuilding compAnatomy = base.GetComp<Comp_AnatomyBuilding>();
            if (compAnatomy.props is CompProperties_AnatomyBuilding)
            {
                this.bodyPartsToAffect = ((CompProperties_AnatomyBuilding)compAnatomy.props).bodyPartsToAffect;
                return;
            }
            Log.Error("Anatomy definition not of type ");
        }

        public override void ExposeData()
        {
            base.ExposeData();
            // Stores only the progress value, with 0 as the default when it is loading.
            Scribe_Values.LookValue(ref this.progress, "进度", 0, false);
        }

        public static Building_Anatomy FindAnatomytFor(Pawn p, Pawn traveler)
        {
            // Every ThingDef whose thingClass is this class or a subclass counts as an anatomy
            // building.
            var anatomyDefs = from def in DefDatabase<ThingDef>.AllDefs
                            where typeof(Building_Anatomy).IsAssignableFrom(def.thingClass)
                            select def;
            foreach (ThingDef current in anatomyDefs)
            {
                // The first def in the list that has a match wins, so the result is the nearest
                // empty casket of that def and not the nearest one across all defs.
                var casket = (Building_Anatomy)GenClosest.ClosestThingReachable(p.Position, p.Map, ThingRequest.ForDef(current), PathEndMode.InteractionCell, TraverseParms.For(traveler, Danger.Deadly, TraverseMode.PassDoors, false), 9999f, (Thing x) =>
                     {
                         return ((Building_Anatomy)x).GetInnerContainer().Count == 0;
                     }, null, 100, false);
                if (casket != null)
                {
                    return casket;
                }
            }
            return null;
        }

        public override string GetInspectString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Shows progress as a fraction of 3000, e.g. 1500 / 3000 = 0.5, shown as 50%.
            stringBuilder.Append("处理进度".Translate() + ": " + Math.Round(this.progress / 3000f, 4) * 100 + "%");
            return stringBuilder.ToString();
        }

        //检查电源
        public bool IsPowerOn()
        {
            if (this.powerComp != null && this.powerComp.PowerOn)
            {
                return true;
            }
            return false;
        }

        public void ApplyOnPawn(Pawn pawn, BodyPartRecord part)
        {
            MedicalRecipesUtility.IsClean(pawn, part);
            if (pawn != null)
            {
                // Each spawn picks its own random cell next to the building, so the natural part
                // and the hediff products can land on different cells.
                MedicalRecipesUtility.SpawnNaturalPartIfClean(pawn, part, GenAdj.RandomAdjacentCell8Way(Position), Map);
                MedicalRecipesUtility.SpawnThingsFromHediffs(pawn, part, GenAdj.RandomAdjacentCell8Way(Position), Map);
            }
        }

        public override void Tick()
        {
            base.Tick();
            // Nothing advances without power; an unpowered cycle leaves progress where it is.
            if (Find.TickManager.TicksGame % 60 == 0 && this.IsPowerOn())
            {
                if (this.isrunning)
                {
                    FilthMaker.MakeFilth(GenAdj.RandomAdjacentCell8Way(Position), Map, ThingDefOf.FilthBlood, 5);
                    // This check comes before the increment, so after the harvest at 2900 the
                    // casket opens on the next cycle.
                    if (this.progress >= 3000f)
                    {
                        this.Open();
                        this.progress = 0f;
                        this.isrunning = false;
                        return;
                    }
                    // Steps of 100 from 0 land exactly on 2900, which makes this exact float
                    // comparison match once per run.
                    if (this.progress == 2900f)
                    {
                        List<BodyPartRecord> bodyParts = new List<BodyPartRecord>();
                        BodyPartRecord torso = null;

                        Pawn pawn = base.ContainedThing as Pawn;
                        if (pawn != null)
                        {
                            foreach (BodyPartRecord part in pawn.RaceProps.body.AllParts)
                            {
                                // The torso is picked up inside this loop, so it is only found
                                // when bodyPartsToAffect has at least one name.
                                foreach (string partName in this.bodyPartsToAffect)
                                {
                                    if (part.def.defName.Equals(partName))
                                    {
                                        bodyParts.Add(part);
                                    }
                                    if (part.def.defName.Equals("Torso"))
                                    {
                                        torso = part;
                                    }
                                }
                            }

                            for (int j1 = 0; j1 < bodyParts.Count; j1++)
                            {
                                // Parts already missing are skipped, so nothing is spawned for
                                // them.
                                if (!pawn.health.hediffSet.PartIsMissing(bodyParts[j1]))
                                {
                                    this.ApplyOnPawn(pawn, bodyParts[j1]);
                                }
                            }

                            if (torso != null)
                            {
                                // Only the torso's direct child parts are marked missing, and each
                                // one gets a non-fresh MissingBodyPart hediff.
                                for (int j1 = 0; j1 < torso.parts.Count; j1++)
                                {
                                    Hediff_MissingPart hediff_MissingPart = (Hediff_MissingPart)HediffMaker.MakeHediff(HediffDefOf.MissingBodyPart, pawn, null);
                                    hediff_MissingPart.IsFresh = false;
                                    hediff_MissingPart.Part = torso.parts[j1];
                                    pawn.health.hediffSet.AddDirect(hediff_MissingPart, null);
                                }
                            }

                            // The pawn may die from the removals above, so the thought given
                            // depends on the state after harvesting.
                            if (pawn.Dead)
                            {
                                ThoughtUtility.GiveThoughtsForPawnExecuted(pawn, PawnExecutionKind.OrganHarvesting);
                            }
                            else
                            {
                                ThoughtUtility.GiveThoughtsForPawnOrganHarvested(pawn);
                            }
                        }
                    }
                    this.progress += 100f;
                    return;
                }
                else
                {
                    // A run starts only when the contained thing exists and has not been
                    // destroyed.
                    if (this.HasAnyContents && !((this.ContainedThing == null) || this.ContainedThing.Destroyed))
                    {
                        this.isrunning = true;
                        SoundDef.Named("DeadfallSpring").PlayOneShot(new TargetInfo(Position, Map, false));
                    }
                }
            }
        }
    }

    public class Comp_AnatomyBuilding : ThingComp
    {
    }

    public class CompProperties_AnatomyBuilding : CompProperties
    {
        public List<string> bodyPartsToAffect;
        public CompProperties_AnatomyBuilding()
        {
            // Tells the game to create Comp_AnatomyBuilding for defs that use these properties.
            this.compClass = typeof(Comp_AnatomyBuilding);
        }
    }
}
