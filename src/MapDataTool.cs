/*
 * Finds the first step from a start tile toward a target tile and returns it as a Direction.
 * FindPath seeds the open list with the start node. Search then repeatedly takes the open node
 * with the smallest GCost, moves it to the closed list, and has ExpandNeighbors add or re-parent
 * its four neighbors. Once the target has been discovered, Search walks the Parent chain back to
 * the first move. The methods share scratch fields such as candidateNode, which FindLowestCostNode
 * and ExpandNeighbors both overwrite.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// There is one node per tile reached. Parent links back toward the start node, whose Parent is
/// null. MoveDirection is set only on nodes one step from the start.
/// </summary>
public class PathNode
{
    public MapSaveUnit Tile;
    public int FCost;
    public int GCost;
    public int HCost;
    public Direction MoveDirection;
    public PathNode Parent;
}
public class PathFinder
{
    public MapSaveUnit StartUnit;
    public MapSaveUnit TargetUnit;
    public Direction Result;

    public List<PathNode> OpenNodes;
    public List<PathNode> ClosedNodes;

    private Direction startDirection;
    private MapSaveUnit currentUnit;
    private MapSaveUnit neighborUnit;
    private PathNode currentNode;
    private PathNode targetNode;
    private PathNode candidateNode;

    private int fCost;
    private int gCost;
    private int hCost;
    private int axisDistance;
    public Direction FindPath(MapSaveUnit start, MapSaveUnit target, Direction direction)
    {
        // The lists and node fields are reset here, so one PathFinder can run several searches in
        // turn.
        ClosedNodes = new List<PathNode>();
        OpenNodes = new List<PathNode>();
        currentNode = null;
        targetNode = null;
        candidateNode = null;
        Result = Direction.None;

        StartUnit = start;
        TargetUnit = target;

        startDirection = direction;

        PathNode startNode = new PathNode();
        startNode.Tile = StartUnit;
        startNode.FCost = 0;
        startNode.GCost = 0;
        startNode.HCost = 0;
        startNode.Parent = null;
        OpenNodes.Add(startNode);


        return Search();
    }

    private Direction Search()
    {
        while (true)
        {

            currentNode = FindLowestCostNode();


            // The open list runs out when the target is unreachable or blocked. It also runs out
            // when the target equals the start, which is closed before any neighbor check could
            // match it.
            if (currentNode == null)
            {
                return Direction.None;
            }


            //从Open List中移除
            OpenNodes.Remove(currentNode);
            //存入Close List中
            ClosedNodes.Add(currentNode);
            ExpandNeighbors(currentNode);
            if (targetNode != null)
            {
                break;
            }
        }


        // Walks parents back from the target to the node whose parent is the start node. For
        // start→A→B→target, currentNode ends on A, and A's MoveDirection is returned.
        currentNode = targetNode;
        candidateNode = targetNode.Parent;
        while (candidateNode.Parent != null)
        {

            currentNode = candidateNode;
            candidateNode = currentNode.Parent;
        }

        return currentNode.MoveDirection;
    }


    private void AddToClosed(PathNode node)
    {
        ClosedNodes.Add(node);
    }


    private void AddToClosed(MapSaveUnit tile, int nodeFCost, int nodeGCost, int nodeHCost, PathNode parent)
    {
        PathNode x = new PathNode();
        x.Tile = tile;
        x.FCost = nodeFCost;
        x.GCost = nodeGCost;
        x.HCost = nodeHCost;
        x.Parent = parent;
        ClosedNodes.Add(x);
    }

    private PathNode CreateOpenNode(MapSaveUnit tile, int nodeFCost, int nodeGCost, int nodeHCost, PathNode parent)
    {
        PathNode x = new PathNode();
        x.Tile = tile;
        x.FCost = nodeFCost;
        x.GCost = nodeGCost;
        x.HCost = nodeHCost;

        x.Parent = parent;

        OpenNodes.Add(x);
        return x;
    }





    private void ExpandNeighbors(PathNode node)
    {
        currentUnit = node.Tile;

        // i runs -2, -1, 1, 2, skipping 0, and each value is cast to a Direction for one of four
        // neighbors.
        for (int i = -2; i < 3; i++)
        {
            if (i == 0)
            {
                continue;
            }
            neighborUnit = CharacterUnlockRules.GetNeighborUnit(currentUnit, (Direction)i);

            // Tiles with ground 1 or a nonzero mapBox are impassable and never enter either list.
            if (neighborUnit.ground == 1 || neighborUnit.mapBox != 0)
            {
                continue;
            }
            // Closed tiles are final; Find scans the whole list, comparing tiles with ==.
            if (ClosedNodes.Find((PathNode x) => { return x.Tile == neighborUnit; }) != null)
            {
                continue;
            }


            // Each step costs 1, so GCost counts moves from the start; a tile two moves away has
            // GCost 2.
            gCost = node.GCost + 1;

            axisDistance = (int)(currentUnit.position.x - TargetUnit.position.x);
            if (axisDistance < 0)
            {
                axisDistance = -axisDistance;
            }

            hCost += axisDistance;
            axisDistance = (int)(currentUnit.position.y - TargetUnit.position.y);
            if (axisDistance < 0)
            {
                axisDistance = -axisDistance;
            }

            hCost += axisDistance;


            fCost = gCost + hCost;

            // From the start tile, the neighbor where i equals -(int)startDirection always gets a
            // new open node. For example, with startDirection 1 that is the i = -1 neighbor.
            if (currentUnit == StartUnit && i + (int)startDirection == 0)
            {
                candidateNode = CreateOpenNode(neighborUnit, fCost, gCost, hCost, node);
                candidateNode.MoveDirection = (Direction)i;
                if (neighborUnit == TargetUnit)
                {
                    targetNode = candidateNode;
                }
            }
            else
            {
                // An existing open node is re-parented only when the new route is strictly
                // shorter; its MoveDirection stays as set at creation.
                candidateNode = OpenNodes.Find((PathNode x) => { return x.Tile == neighborUnit; });
                if (candidateNode != null)
                {
                    if (candidateNode.GCost > gCost)
                    {
                        candidateNode.FCost = fCost;
                        candidateNode.GCost = gCost;
                        candidateNode.HCost = hCost;
                        candidateNode.Parent = node;
                    }

                }
                else
                {
                    candidateNode = CreateOpenNode(neighborUnit, fCost, gCost, hCost, node);
                    // Only direct neighbors of the start need a MoveDirection, because Search
                    // reads it only from the node whose parent is the start node.
                    if (currentUnit == StartUnit)
                    {
                        candidateNode.MoveDirection = (Direction)i;
                    }

                }

                // The target is recorded when first discovered, not when taken from the open list,
                // and Search stops after this expansion.
                if (neighborUnit == TargetUnit)
                {
                    targetNode = candidateNode;
                }


            }
        }
    }


    /// <summary>
    /// The smallest GCost wins, and ties go to the earliest node in the list; FCost and HCost play
    /// no part in the choice.
    /// </summary>
    private PathNode FindLowestCostNode()
    {
        candidateNode = null;
        for (int i = 0; i < OpenNodes.Count; i++)
        {
            if (candidateNode == null)
            {
                candidateNode = OpenNodes[i];
            }
            else
            {
                if (candidateNode.GCost > OpenNodes[i].GCost)
                {
                    candidateNode = OpenNodes[i];
                }
            }
        }
        return candidateNode;
    }



}
