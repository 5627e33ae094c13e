/*
 * Checks combat rules in the battle scene: match damage, weapon skills and damage over time, enemy
 * hits against the shield, kills and level-ups, charges and orbs, resources and boosters, layer
 * scrolling, food, pause and the dove flight. Most tests call Battle, optionally with a save
 * callback that writes PlayerPrefs, then UntilFighting to reach an enemy. They then Match a tile
 * type and wait game time before asserting on logic and static data. Shared static state that a
 * test changes, such as a skill's chance or a charge event handler, is restored in a finally block
 * so later tests start unaffected.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests : BattleTest
{
    /// <summary>
    /// Reads the private instance field SessionShield of the current GameLogic by reflection, so
    /// tests can compare the hero's shield before and after a hit or match.
    /// </summary>
    private int Shield => (int)typeof(GameLogic).GetField("SessionShield", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(logic);

    /// <summary>The first enemy is met at once; past it the hero walks to the next.</summary>
    private void Walking()
    {
        // Reaching the first fight and zeroing its HP makes the hero leave it; the wait then
        // advances game time 0.1 s per check until the state is Moving, giving up after 10 s of
        // real time.
        UntilFighting();
        logic.currentObstacle.HP = 0;
        WaitFor(() => { Run.Wait(0.1f); return logic.currentState == (int)GameLogic.PlayerState.Moving; }, 10f);
    }

    [Fact]
    public void TheHeroWalksIntoAFightAndAttackMatchesHurtTheEnemy()
    {
        Battle();
        Walking();
        // The Terrains object scrolls left while the hero walks, so a smaller x after reaching the
        // next enemy shows the hero actually walked there.
        var terrain = GameObject.Find("Terrains").transform.position.x;
        UntilFighting();
        Assert.True(GameObject.Find("Terrains").transform.position.x < terrain);
        var enemy = logic.currentObstacle;
        float hp = enemy.HP;
        Match((byte)TileType.Attack);
        Run.Wait(2f);
        // The enemy loses exactly the current attack damage for one attack match, with no skill or
        // booster involved.
        Assert.Equal(hp - StaticData.CurrentPlayerDamage(TileType.Attack), enemy.HP);
    }

    /// <summary>A fight with the weapon equipped and its skill learned and always cast.</summary>
    private void FightWithSkill(string slot, string weapon, SkillV2 skill, Action fight)
    {
        // The skill object is shared static data, so its chance is saved here and restored in
        // finally; without that every later test would see a 100 chance.
        int chance = skill.Chance;
        skill.Chance = 100;
        try
        {
            // The weapon is stored under the slot's Player-Weapon key and the skill is marked
            // learned by storing 1 under its id.
            Battle(save: () => { PlayerPrefs.SetString("Player-Weapon-" + slot, weapon); PlayerPrefs.SetInt(skill.Id, 1); });
            UntilFighting();
            fight();
        }
        finally { skill.Chance = chance; }
    }

    [Fact]
    public void ALearnedSkillStrikesWithTheWeaponsBlow()
    {
        var skill = StaticData.Skills["Weapon-1-Skill-1"];
        FightWithSkill("Attack", "Attack-Weapon-1", skill, () =>
        {
            var enemy = logic.currentObstacle;
            float hp = enemy.HP;
            Match((byte)TileType.Attack);
            Run.Wait(2f);
            // With the chance forced to 100 the skill fires on this match, so the enemy loses the
            // tile damage plus the skill's damage.
            Assert.Equal(hp - StaticData.CurrentPlayerDamage(TileType.Attack) - skill.Damage, enemy.HP);
        });
    }

    [Fact]
    public void ADamageOverTimeSkillDealsItsDamageAcrossItsTicks()
    {
        var skill = StaticData.Skills["Spell-1-Skill-2"];
        FightWithSkill("Spell", "Spell-Weapon-1", skill, () =>
        {
            var enemy = logic.currentObstacle;
            // 1000 HP keeps the enemy alive through every tick, and the raised hero HP keeps the
            // hero alive while the test waits.
            enemy.HP = 1000;
            logic.SessionHP = logic.SessionMaxHP = 10000;
            Match((byte)TileType.Spell);
            // Two seconds for the match to resolve, plus the full tick count times the tick
            // interval.
            Run.Wait(2f + skill.NumberOfTicks * skill.TickTime);
            // The expected loss is the spell damage plus the tick count times the per-tick share
            // of the skill's damage.
            Assert.Equal(1000 - StaticData.CurrentPlayerDamage(TileType.Spell) - skill.NumberOfTicks * (skill.Damage / skill.NumberOfTicks), enemy.HP);
        });
    }

    [Fact]
    public void TheEnemyHitsOnItsTimerAndTheShieldTakesTheHitFirst()
    {
        Battle();
        UntilFighting();
        float hp = logic.SessionHP;
        int shield = Shield;
        var monster = logic.currentObstacle.theMonster;
        Run.Wait(monster.AttackTime + 0.3f);
        // The test expects each enemy hit to land as the monster's Damage scaled by 1.2.
        float damage = monster.Damage * 1.2f;
        // The shield absorbs first: with shield 5 and a hit of 12, the shield drops to 0 and the
        // hero loses the remaining 7 HP; a hit smaller than the shield leaves HP unchanged.
        Assert.Equal(Math.Max(0, shield - (int)damage), Shield);
        Assert.Equal(hp - Math.Max(0, damage - shield), logic.SessionHP, 2);
    }

    [Fact]
    public void AKilledEnemyGivesWayToTheNextAndEnoughKillsRaiseTheLevel()
    {
        Battle();
        UntilFighting();
        var first = logic.currentObstacle;
        var next = logic.nextObstacle;
        int kills = SessionData.KilledEnemies.PersistentVal;
        first.HP = 0;
        Run.Wait(3f);
        // Killing the current enemy promotes the already prepared next obstacle, rather than
        // creating a new one.
        Assert.Same(next, logic.currentObstacle);
        Assert.Equal(kills + 1, SessionData.KilledEnemies.PersistentVal);
        // Both the promoted obstacle and the newly prepared next one must carry a MonsterId that
        // matches their monster's Id.
        Assert.Equal(next.theMonster.Id, next.MonsterId);
        Assert.Equal(logic.nextObstacle.theMonster.Id, logic.nextObstacle.MonsterId);
        // Keeps killing enemies, at most ten, until the player level leaves 0; the saved
        // CurrentLevel must then read 1.
        for (int i = 0; i < 10 && StaticData.CurrentPlayerLevel == 0; i++)
        {
            UntilFighting();
            logic.currentObstacle.HP = 0;
            Run.Wait(1f);
        }
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
    }

    [Fact]
    public void WithTheMushroomUnlockedTheNextEnemiesKeepTheirHealth()
    {
        Battle(save: () => PlayerPrefs.SetInt("MushroomUnlocked", 1));
        UntilFighting();
        logic.currentObstacle.HP = 0;
        Run.Wait(1f);
        // After a kill, the next obstacle is either empty (MonsterId 0) or has positive HP, and
        // its health bar fraction is never NaN for a real monster.
        Assert.True(logic.nextObstacle.MonsterId == 0 || logic.nextObstacle.HP > 0);
        Assert.False(float.IsNaN(logic.NextObstacleHealth.HealthFraction) && logic.nextObstacle.MonsterId != 0);
    }

    [Fact]
    public void ShieldMatchesRechargeTheShield()
    {
        Battle();
        UntilFighting();
        // Waiting past one enemy attack spends part of the shield first; freezing the enemy then
        // stops further hits from changing it during the measurement.
        Run.Wait(logic.currentObstacle.theMonster.AttackTime + 0.3f);
        logic.currentObstacle.Frozen = true;
        int shield = Shield;
        Match((byte)TileType.Shield);
        Run.Wait(2f);
        // The recharge adds the weapon's shield Damage but caps at three times it: with Damage 4,
        // a shield of 0 becomes 4 and a shield of 10 becomes 12, not 14.
        Assert.Equal(Math.Min(shield + StaticData.CurrentWeaponShield().Damage, 3 * StaticData.CurrentWeaponShield().Damage), Shield);
    }

    [Fact]
    public void TarAndRockMatchesFillTheWalletWithTheBoosterBonus()
    {
        Battle(save: () => PlayerPrefs.SetInt("booster-Rock", 1));
        // A booster taken into the run counts for the boosters quests.
        Assert.Equal(1, QuestData.BoostersUsedToday.PersistentVal);
        Match((byte)TileType.Rock);
        Run.Wait(2f);
        int rock = CurrencyManager.Resources.Rock;
        Assert.True(rock > 0);
        // The run's SessionRock must match what reached the wallet.
        Assert.Equal(rock, logic.SessionRock);
        Match((byte)TileType.Tar);
        Run.Wait(2f);
        int tar = CurrencyManager.Resources.Tar;
        Assert.True(tar > 0);
        // The rock booster doubles rock: three rocks bring twice what three tar do.
        Assert.Equal(2 * tar, rock);
    }

    [Fact]
    public void TheHealthBoosterRaisesTheHerosHealth()
    {
        Battle(save: () => { PlayerPrefs.SetInt("CurrentLevel", 40); PlayerPrefs.SetInt("booster-Health", 1); });
        // A health booster saved before the run must be active once the battle starts.
        Assert.True(BoosterManager.BoosterIsActive(BoosterType.Health));
        // 250 and 1 a level without the booster.
        Assert.True(logic.SessionMaxHP > 250 + 40);
    }

    [Fact]
    public void MatchesWhileWalkingStoreChargesThatAnOrbSpendsInAFight()
    {
        Battle();
        Walking();
        Match((byte)TileType.Attack);
        Run.Wait(1.5f);
        // A match while walking neither starts a fight nor spends the charge: the state stays
        // Moving and one attack charge is stored.
        Assert.Equal((int)GameLogic.PlayerState.Moving, logic.currentState);
        Assert.Equal(1, ChargeManager.ChargeCount(TileType.Attack));
        var orb = Runner.Named("AttackOrb");

        // Walking, the attack orb refuses.
        Run.Tap("AttackOrb");
        // The orb signals NotNow through its animator and keeps the charge.
        Assert.Contains("NotNow", orb.GetComponent<Animator>().Triggers);
        Assert.Equal(1, ChargeManager.ChargeCount(TileType.Attack));

        UntilFighting();
        float hp = logic.currentObstacle.HP;
        Run.Tap("AttackOrb");
        Run.Wait(2f);
        // In a fight the same tap spends the stored charge and the enemy loses HP.
        Assert.Equal(0, ChargeManager.ChargeCount(TileType.Attack));
        Assert.True(logic.currentObstacle.HP < hp);
    }

    [Fact]
    public void ChargesStopAtThreeAndComeFromMatchesOfFourOrMore()
    {
        // Charges live in static state, so they are emptied before counting.
        ChargeManager.PurgeCharges();
        int added = 0;
        Action onAdded = () => added++;
        // The handler is removed in finally so the static event holds no handler from this test
        // once it ends.
        ChargeManager.OnChargesAdded += onAdded;
        try
        {
            // The first argument is written as a match length minus two; the three calls raise
            // OnChargesAdded exactly twice in total.
            ChargeManager.AddCharge(3 - 2, (int)TileType.Spell);
            ChargeManager.AddCharge(5 - 2, (int)TileType.Spell);
            ChargeManager.AddCharge(0, (int)TileType.Spell);
            Assert.Equal(2, added);
            // Whatever the calls added, the stored count ends at MaxCharges and no higher.
            Assert.Equal(ChargeManager.MaxCharges, ChargeManager.ChargeCount(TileType.Spell));
            // UseCharges returns all stored charges and empties them, so a second call returns 0.
            Assert.Equal(3, ChargeManager.UseCharges((int)TileType.Spell));
            Assert.Equal(0, ChargeManager.UseCharges((int)TileType.Spell));
        }
        finally { ChargeManager.OnChargesAdded -= onAdded; }
    }

    [Fact]
    public void ALevelDrawsItsLastKeptMonsterInProportionToItsWeight()
    {
        // Seeding Unity's random generator makes the hundred level draws repeat identically on
        // every run.
        UnityEngine.Random.InitState(3);
        float number = new Level(42).LevelNumber;
        // The draw pool is monsters weighted above 4 at this level's number, doors excluded; the
        // last of them is checked.
        var kept = StaticData.Monsters.Where(m => m.ChanceByLevel(number) > 4f && m.Type != EnemyType.Door).ToList();
        var last = kept.Last();
        var drawn = Enumerable.Range(0, 100).SelectMany(_ =>
        {
            var level = new Level(42) { OnAllEnemiesDead = () => { } };
            level.Begin();
            return level.EnemyIds;
        }).ToList();
        // The expected share is the last monster's weight over the pool's total: weights 5, 10 and
        // 5 give 0.25, so it must fill more than 12.5% of the drawn ids.
        float expected = last.ChanceByLevel(number) / kept.Sum(m => m.ChanceByLevel(number));
        Assert.True(drawn.Count(id => id == last.Id) > expected / 2 * drawn.Count);
    }

    [Fact]
    public void EachLayerScrollsByTheMoveTimesItsOwnSpeed()
    {
        Battle();
        // The per-layer generators sit in a private instance dictionary of LevelGenerator, read
        // here by reflection.
        var layers = (System.Collections.IDictionary)typeof(LevelGenerator).GetField("levelGeneratorsByLayer",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(logic.LvlGen);
        foreach (LayerObjectGenerator layer in layers.Values)
        {
            layer.GenerateObject();
            float x = layer.ParentObject.transform.position.x;
            layer.PlayerMove(0.5f);
            // Each layer's parent must move left by the move times that layer's MovementSpeed,
            // checked to four decimals.
            Assert.Equal(x - 0.5f * layer.MovementSpeed, layer.ParentObject.transform.position.x, 4);
        }
        // Past the screen's left edge (half its width from the middle) an object is free again.
        var trees = (LayerObjectGenerator)layers.Values.Cast<object>().First(l => !(l is BuffObjectGenerator));
        var first = trees.ActiveQueue.Peek();
        var camera = Camera.main;
        // The object is placed one scaled sprite width left of the screen's left edge, which lies
        // orthographicSize times aspect from the centre.
        first.transform.position = new Vector3(-camera.orthographicSize * camera.aspect - first.Sprite.bounds.size.x * StaticData.ScaleWidth, first.transform.position.y);
        // Moving by 0 changes no position but still runs the check that frees objects past the
        // edge.
        trees.MoveChildren(0f);
        Assert.True(first.Available);
    }

    [Fact]
    public void ReachingFoodHealsTheHero()
    {
        Battle();
        // Food lies a hundred units of walking apart: the food layer makes one now, just ahead.
        var layers = (System.Collections.IDictionary)typeof(LevelGenerator).GetField("levelGeneratorsByLayer",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(logic.LvlGen);
        ((LayerObjectGenerator)layers[LevelLayer.Bonuses]).GenerateObject();
        // Single also asserts that exactly one food object exists.
        var food = UnityEngine.Object.FindObjectsOfType<LevelBuffObject>().Single();
        var hero = GameObject.Find("Hero").transform.position;
        // The food is put 0.3 units ahead of the hero so it is reached soon after the hero walks
        // on.
        food.transform.position = new Vector3(hero.x + 0.3f, food.transform.position.y);
        UntilFighting();
        // Killing the enemy sends the hero walking; HP is set to 100 so the heal can be measured.
        logic.currentObstacle.HP = 0;
        logic.SessionHP = 100;
        // A destroyed Unity object compares as false, so the wait ends once the food is picked up
        // and destroyed.
        WaitFor(() => { Run.Wait(0.1f); return !food; });
        // The heal is PercentageHealed percent of max HP: 20 percent of 500 turns 100 HP into 200.
        Assert.Equal(100 + food.PercentageHealed / 100f * logic.SessionMaxHP, logic.SessionHP, 1);
    }

    [Fact]
    public void PauseStopsTheRunAndTheResourceBarResumesIt()
    {
        Battle();
        Run.Tap("PauseBtn");
        Assert.True(logic.OnPause);
        var terrain = GameObject.Find("Terrains").transform.position.x;
        Run.Wait(1f);
        // The terrain has not moved after a second of game time, so the run is paused.
        Assert.Equal(terrain, GameObject.Find("Terrains").transform.position.x);
        Run.Click("DoveFlight");
        Run.Wait(1.5f);
        Assert.False(logic.OnPause);
    }

    [Fact]
    public void TheDoveFlightCostsAmberHealsAndFliesPastEnemies()
    {
        Battle(save: () => PlayerPrefs.SetInt("PlayerAmber", 4));
        UntilFighting();
        logic.SessionHP = 100;
        var enemy = logic.currentObstacle;
        Run.Click("DoveFlight");
        Run.Wait(1f);
        Run.Click("BuyDoveFlight");
        Run.Wait(1f);
        // Starting from 4 amber and ending at 1, the flight costs 3.
        Assert.Equal(1, CurrencyManager.PlayerAmber);
        Assert.True(logic.HeroIsFlying);
        // Buying the flight also heals the hero to full.
        Assert.Equal(logic.SessionMaxHP, logic.SessionHP);
        Run.Wait(10f);
        Assert.False(logic.HeroIsFlying);
        // Once the flight ends the current obstacle is a different one, showing the hero flew past
        // the first enemy.
        Assert.NotSame(enemy, logic.currentObstacle);
    }

    [Fact]
    public void WithoutAmberTheDoveFlightOpensTheAmberShop()
    {
        Battle();
        Run.Click("DoveFlight");
        Run.Wait(1f);
        Run.Click("BuyDoveFlight");
        // With no amber saved, buying the flight opens the amber shop and the hero does not fly.
        Assert.Contains("Open", Runner.Named("AmberShop").GetComponent<Animator>().Triggers);
        Assert.False(logic.HeroIsFlying);

        // Closing the shop within a second of opening the dove menu leaves the menu's button working.
        var dove = Runner.Named("DoveMenu").GetComponent<Animator>();
        Run.Click("AmberShopClose");
        Run.Click("DoveFlight");
        Run.Wait(1.5f);
        Run.Click("DoveFlight");
        Run.Click("BuyDoveFlight");
        Run.Click("AmberShopClose");
        Run.Wait(1.5f);
        Run.Click("DoveFlight");
        // Over the close, reopen and repurchase sequence, the dove menu must receive Exit exactly
        // twice.
        Assert.Equal(2, dove.Triggers.Count(t => t == "Exit"));
    }
}
