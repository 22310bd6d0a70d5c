// A plain stand-in of the game's server, written for this project from the client's requests:
// the catalog it serves (stages, songs, creatures, skills, the SP table), read from catalog.json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Stubs
{
    sealed class Catalog
    {
        public string DataVersion { get; set; }
        public int StagePrice { get; set; }
        public Starter Starter { get; set; }
        public List<Stage> Stages { get; set; }
        public EventStage Event { get; set; }
        public List<Song> Songs { get; set; }
        public List<Species> Creatures { get; set; }
        public List<Skill> Skills { get; set; }
        public List<int> SpTable { get; set; }
        public List<Gift> SerialCodes { get; set; }

        public static Catalog Load(string path) =>
            JsonSerializer.Deserialize<Catalog>(File.ReadAllText(path),
                new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower });

        public Song Song(string musicId) => Songs.FirstOrDefault(s => s.MusicId == musicId);
        public Species Species(int number) => Creatures.FirstOrDefault(c => c.Number == number);
        public Skill Skill(string id) => Skills.FirstOrDefault(s => s.SkillId == id);
    }

    sealed class Starter
    {
        public int Stone { get; set; }
        public int Money { get; set; }
        public int Piece { get; set; }
        public int Stamina { get; set; }
        public int BoxLimit { get; set; }
        public Gift Present { get; set; }
    }

    sealed class Stage
    {
        public string StageId { get; set; }
        public string StageName { get; set; }
        public bool Free { get; set; }
        public List<string> Music { get; set; }
    }

    sealed class EventStage
    {
        public string EventId { get; set; }
        public string StageId { get; set; }
        public string StageName { get; set; }
        public string Status { get; set; }
        public string MusicId { get; set; }
        public List<Gift> Rewards { get; set; }
    }

    sealed class Song
    {
        public string MusicId { get; set; }
        public string GameTitle { get; set; }
        public string MusicTitle { get; set; }
        public string Composer { get; set; }
        public int[] Difficulty { get; set; }
        public int Enemy { get; set; }
        /// <summary>[group, value] per difficulty (normal, hard, expert).</summary>
        public int[][] Mission { get; set; }
    }

    sealed class Species
    {
        public int Number { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public int Rarity { get; set; }
        public int Attack { get; set; }
        public int Defense { get; set; }
        public int Hp { get; set; }
        public List<string> Skills { get; set; }
        public string Flavor { get; set; }
    }

    sealed class Skill
    {
        public string SkillId { get; set; }
        public string SkillName { get; set; }
        public string Rarity { get; set; }
        public string Content { get; set; }
        public string LevelMax { get; set; }
        /// <summary>value_1..value_4 and skill_time.</summary>
        public int[] Values { get; set; }
    }

    /// <summary>An item handed out as a present, by a serial code or as an event reward
    /// (item_type "0" stone, "1" coin, "2" EXP, "3" piece, "4" a creature's recipe).</summary>
    sealed class Gift
    {
        public string Code { get; set; }
        public int Point { get; set; }
        public string ItemType { get; set; }
        public int Stock { get; set; }
        public int MonsterNumber { get; set; }
        public string Subject { get; set; }
    }
}
