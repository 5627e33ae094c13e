/*
 * Maps skill ids to particle prefabs for the equipped weapon tier of each element; the map is
 * filled once in Start and read by GetParticles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ParticlesRepository : MonoBehaviour {
    public GameObject BaseSpellParticles;

    private Dictionary<string, GameObject> ParticlesBySkill = new Dictionary<string, GameObject>();

    public List<GameObject> AttackSkills = new List<GameObject>();
    public List<GameObject> SpellSkills = new List<GameObject>();
    public List<GameObject> ShieldSkills = new List<GameObject>();
    public List<GameObject> DinoSkills = new List<GameObject>();

    private void Start() {
        FillDictionary();
    }

    private void FillDictionary() {

        var skillsByElement = new Dictionary<string, List<GameObject>>() {
            { "Attack", AttackSkills }, { "Spell", SpellSkills }, { "Dino", DinoSkills }, { "Shield", ShieldSkills }
        };
        // Lists hold three skills per weapon tier in order.
        foreach (var element in skillsByElement) {
            int skillNumber = 1;
            int tier = 1;
            // Enum.Parse needs each element name to be a TileType member. Only this tier's skills
            // are stored: list index 4 is tier 2 skill 2, stored as Attack-2-Skill-2 when the
            // Attack weapon's PositionInHierarchy is 2.
            int currentTier = StaticData.CurrentWeapon((TileType)Enum.Parse(typeof(TileType), element.Key)).PositionInHierarchy;
            foreach (var skill in element.Value) {
                if (currentTier == tier) {
                    ParticlesBySkill.Add(element.Key + "-" + tier + "-Skill-" + skillNumber, skill);
                }
                skillNumber++;
                if (skillNumber == 4) {
                    skillNumber = 1;
                    tier++;
                }
            }
        }
    }

    public GameObject GetParticles(SkillV2 skill) {
        // Throws KeyNotFoundException for ids outside the equipped tiers or before Start has run.
        return ParticlesBySkill[skill.Id];
    }
}
