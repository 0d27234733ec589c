using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The characters are content the first commit lacks: a blank body under Prefabs/Users for each number, with
/// the parts Character_Controller reads, so the box and the select screen have characters to give and show.
/// </summary>
public static class Characters
{
    public static void Register(IEnumerable<int> numbers)
    {
        foreach (int number in numbers)
        {
            var user = StandIn.CreatePrefab("User_" + number.ToString("00"));
            var shadow = StandIn.CreatePrefab("Shadow");
            shadow.transform.SetParent(user.transform);
            var character = user.AddComponent<Character_Controller>();
            character._characterNumber = number;
            character._meshRenderer = user.AddComponent<SkinnedMeshRenderer>();
            character._transform_Character = user.transform;
            character._transform_Shadow = shadow.transform;
            StandIn.RegisterPrefab("Prefabs/Users/" + user.name, user);
        }
    }
}
