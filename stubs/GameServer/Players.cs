// A plain stand-in of the game's server, written for this project from the client's requests:
// what it holds in memory for each player.
using System;
using System.Collections.Generic;

namespace Stubs
{
    sealed class Player
    {
        public string Id, Code, Name, CommonKey, AccountType = "0", LastLogin = "0";
        public int Stone, Money, Piece, Stamina, MaxStamina, Rank = 1, Experience, BoxLimit, EventPoint;
        public string PartnerId = "";
        public readonly HashSet<string> Purchased = new HashSet<string>();
        /// <summary>Best score and clear flags, keyed "music_id/difficulty" (0 normal, 1 hard, 2 expert).</summary>
        public readonly Dictionary<string, Play> Plays = new Dictionary<string, Play>();
        public readonly Dictionary<string, Creature> Creatures = new Dictionary<string, Creature>();
        public readonly Dictionary<string, Recipe> Recipes = new Dictionary<string, Recipe>();
        public readonly List<Present> Presents = new List<Present>();
        /// <summary>Monster numbers met (a recipe or a creature got): the album and the enemies' encount.</summary>
        public readonly HashSet<int> Met = new HashSet<int>();
        /// <summary>A song's enemy after a capture replaced it (music_id → monster number).</summary>
        public readonly Dictionary<string, int> Enemies = new Dictionary<string, int>();
        public readonly HashSet<string> UsedSerials = new HashSet<string>();

        public int ExperienceNext => 100 + 50 * (Rank - 1);

        public Play Play(string musicId, int difficulty)
        {
            var key = musicId + "/" + difficulty;
            if (!Plays.TryGetValue(key, out var play)) Plays[key] = play = new Play();
            return play;
        }

        /// <summary>Adds experience and returns the rank-ups; each one raises max stamina by 1 and refills it.</summary>
        public int AddExperience(int exp)
        {
            var ups = 0;
            for (Experience += exp; Experience >= ExperienceNext; ups++)
            {
                Experience -= ExperienceNext;
                Rank++;
                MaxStamina++;
                Stamina = MaxStamina;
            }
            return ups;
        }

        /// <summary>The partner, or else the first creature owned; null when none is owned.</summary>
        public Creature Partner
        {
            get
            {
                if (Creatures.TryGetValue(PartnerId, out var partner)) return partner;
                foreach (var c in Creatures.Values) return c;
                return null;
            }
        }
    }

    sealed class Play
    {
        public int Best, Clear, ClearNormal;
    }

    sealed class Creature
    {
        public string Id;
        public Species Kind;
        public int Level = 1, Exp, SkillPoint = 1;
        public string Protect = "0";
        public int[] SkillLevels = { 1, 1, 1 };
        public DateTime RegDate = DateTime.Now;

        public int MaxLevel => 20 + 10 * Kind.Rarity;
        public int NextExp => 50 * Level;
        public int Attack => Grow(Kind.Attack);
        public int Defense => Grow(Kind.Defense);
        public int Hp => Grow(Kind.Hp);
        int Grow(int stat) => stat + stat * (Level - 1) / 10;

        /// <summary>Adds experience up to the level cap and returns the level-ups; each gives one skill point.</summary>
        public int AddExperience(int exp)
        {
            var ups = 0;
            for (Exp += exp; Level < MaxLevel && Exp >= NextExp; ups++)
            {
                Exp -= NextExp;
                Level++;
                SkillPoint++;
            }
            if (Level == MaxLevel) Exp = 0;
            return ups;
        }
    }

    sealed class Recipe
    {
        public string Id;
        public Species Kind;
        public int Rank, Cost;
        public string Protect = "0";
        public DateTime RegDate = DateTime.Now;
    }

    sealed class Present
    {
        public string Id, ItemType, Subject;
        public int Stock;
        public DateTime Expire = DateTime.Now.AddDays(30);
    }
}
