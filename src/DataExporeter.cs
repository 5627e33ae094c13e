/*
 * Simulates a run of random upgrade purchases over a tree built from the village building data,
 * and writes the running costs after each buy to a text file. BuildUpgradeHierarchy and AddUpgrade
 * build one Tree<UpgradeNode> when the class is first used. ExportUpgradeCurve runs from Start. On
 * each step it finds the nodes that can be bought, buys one at random and appends a line.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

[Serializable]
internal class Tree<T>
{
	public List<Tree<T>> Nodes;
	public T Node;
	public T ParentNode;

	public Tree(T value)
	{
		Node = value;
		Nodes = new List<Tree<T>>();
	}

	public Tree(T value, IEnumerable<T> nodes)
	{
		Node = value;
		Nodes = new List<Tree<T>>();
		foreach (var node in nodes)
			Nodes.Add(new Tree<T>(node));
	}

	public void AddNode(Tree<T> obj)
	{
		// Stores the parent's value, not its tree, so the purchase filter in ExportUpgradeCurve
		// reads the parent's AlreadyBought flag through this field.
		obj.ParentNode = Node;
		Nodes.Add(obj);
	}

	public void RemoveNode(Tree<T> obj)
	{
		obj.ParentNode = default(T);
		Nodes.Remove(obj);
	}

	public void Traverse(Action<T> action)
	{
		action(Node);
		foreach (var child in Nodes)
			child.Traverse(action);
	}

	/// <summary>
	/// Collects matches from the children first and then this node, so in the result a parent
	/// always comes after its descendants.
	/// </summary>
	public IEnumerable<Tree<T>> Where(Func<Tree<T>, bool> query)
	{
		var matches = new List<Tree<T>>();
		foreach (var kid in Nodes)
			matches.AddRange(kid.Where(query));
		if (query(this))
			matches.Add(this);
		return matches;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}

class DataExporeter : MonoBehaviour {

	/// <summary>
	/// Numbers the output files within one process: the first export writes dumpyLevelCurve0.txt,
	/// the next dumpyLevelCurve1.txt, and so on. FileMode.Create replaces an existing file of the
	/// same name.
	/// </summary>
	static int counter = 0;

	public static void ExportUpgradeCurve()
	{
		var rocksBought = 0;
		var tarBought = 0;
		var totalValueBought = 0f;
		var hierarchyCopy = upgradeHierarchy.DeepClone();
		var folder = Path.Combine(Application.persistentDataPath, "DJOutput");
		Directory.CreateDirectory(folder);
		var fs = new FileStream(Path.Combine(folder, "dumpyLevelCurve" + counter + ".txt"), FileMode.Create);
		counter++;
		var writer = new StreamWriter(fs);

		for (int i = 0; i < 192; i++)
		{
			// A node can be bought when it is not bought and either has no stored parent value or
			// its parent is bought. The root starts out bought, so it is never picked. Candidates
			// are sorted by total cost, most expensive first.
			var validBuys = hierarchyCopy.Where(node => (node.ParentNode != null ?
					(!node.Node.AlreadyBought && (node.ParentNode.AlreadyBought)) :
					!node.Node.AlreadyBought))
				.OrderByDescending(n => n.Node.TarCost + n.Node.RockCost).ToArray();

			// The int overload of Random.Range excludes its upper bound, so every candidate, the
			// cheapest last one too, can come out.
			var itemNumberToBuy = UnityEngine.Random.Range(0, validBuys.Length);
			var upgradeNodeToBuy = validBuys[itemNumberToBuy];

			// The purchase is marked by name on the tree returned by DeepClone. With duplicate
			// names, the node marked is the first match in Where's order, which puts descendants
			// before ancestors.
			hierarchyCopy.Where(n => n.Node.Name == upgradeNodeToBuy.Node.Name).First().Node.AlreadyBought = true;

			rocksBought += upgradeNodeToBuy.Node.RockCost;
			tarBought += upgradeNodeToBuy.Node.TarCost;
			totalValueBought += upgradeNodeToBuy.Node.Value;

			writer.WriteLine($"{rocksBought}|{tarBought}|{totalValueBought}|({upgradeNodeToBuy.Node.Name})");
		}

		writer.Flush();
		fs.Close();
	}

	/// <summary>
	/// Built from StaticData.VillageBuildings when the class is initialised, so it reflects the
	/// data present at that moment.
	/// </summary>
	static Tree<UpgradeNode> upgradeHierarchy = BuildUpgradeHierarchy();

	/// <summary>
	/// Under the bought root, each building's levels in a chain; each weapon's upgrades in a chain
	/// under the building level that allows it; each of its skills under its first upgrade.
	/// </summary>
	static Tree<UpgradeNode> BuildUpgradeHierarchy()
	{
		var root = new Tree<UpgradeNode>(new UpgradeNode()
		{
			AlreadyBought = true,
			Name = "Base",
			RockCost = 0,
			TarCost = 0,
			Value = 0
		});
		foreach (var building in StaticData.VillageBuildings.Values)
		{
			var parent = root;
			var levels = new List<Tree<UpgradeNode>>();
			for (int level = 0; level < building.ResourceCost.Length; level++)
			{
				parent = AddUpgrade(parent, building.Id + " level " + (level + 1), building.ResourceCost[level]);
				levels.Add(parent);
			}
			for (int w = 0; building.Weapons != null && w < building.Weapons.Length; w++)
			{
				var weapon = building.Weapons[w];
				// Weapon w hangs under building level w + 1, clamped to the last level. With three
				// levels, weapons 0 to 4 go under levels 1, 2, 3, 3 and 3.
				var weaponParent = levels[Math.Min(w, levels.Count - 1)];
				for (int level = 0; level < weapon.ResourceCost.Length; level++)
				{
					weaponParent = AddUpgrade(weaponParent, weapon.Id + " level " + (level + 1), weapon.ResourceCost[level]);
					if (level == 0 && weapon.Skills != null)
						foreach (var skill in weapon.Skills)
							AddUpgrade(weaponParent, skill.Id, skill.Cost);
				}
			}
		}
		return root;
	}

	/// <summary>
	/// Returns the new subtree so the caller can chain the next level under it. SetValues leaves
	/// the node's Value at zero.
	/// </summary>
	static Tree<UpgradeNode> AddUpgrade(Tree<UpgradeNode> parent, string name, GameResources cost)
	{
		var node = new UpgradeNode();
		node.SetValues(name, cost.Rock, cost.Tar);
		var tree = new Tree<UpgradeNode>(node);
		parent.AddNode(tree);
		return tree;
	}

	void Start()
	{
		ExportUpgradeCurve();
	}
}

[Serializable]
public class UpgradeNode
{
	public string Name;
	public float Value;
	public int RockCost;
	public int TarCost;
	public bool AlreadyBought;

	public void SetValues(string name, int rockCost, int tarCost)
	{
		this.Name = name;
		this.Value = 0f;
		this.RockCost = rockCost;
		this.TarCost = tarCost;
	}
}
