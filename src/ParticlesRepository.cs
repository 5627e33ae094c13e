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
        // Lists hold three skills per weapon tier in order; j counts 1 to 3 in a tier and i is the
        // tier.
        foreach (var weaponId in skillsByElement) {
            int j = 1;
            int i = 1;
            // Key name must parse as a TileType member or Enum.Parse throws.
            int currentwep = StaticData.CurrentWeapon((TileType)Enum.Parse(typeof(TileType), weaponId.Key)).PositionInHierarchy;
            foreach (var skill in weaponId.Value) {
                // Only the equipped tier is stored, keyed like "Attack-2-Skill-3".
                if (currentwep == i) {
                    ParticlesBySkill.Add(weaponId.Key + "-" + i + "-Skill-" + j, skill);
                }
                j++;
                if (j == 4) {
                    j = 1;
                    i++;
                }
            }
        }
    }

    public GameObject GetParticles(SkillV2 skill) {
        // Throws KeyNotFoundException for skills outside the equipped tiers.
        return ParticlesBySkill[skill.Id];
    }
}
