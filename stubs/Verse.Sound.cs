// Stand-in for the game's sounds.
using System;

namespace Verse.Sound;

public static class SoundStarter { public static void PlayOneShot(this SoundDef sound, TargetInfo info) => Console.WriteLine("Sound: " + sound.defName); }
