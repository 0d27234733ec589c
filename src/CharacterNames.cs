/*
 * Keeps two static maps keyed by character id: one from id to store product key and one from id to
 * localized price text. LoadCharacterKeys must run before LoadLocalizedPrices. LoadLocalizedPrices
 * walks every id from zero up to a bound taken from the key count and asks InAppManager for the
 * price of each key it finds. Both getters fall back to "error" when their map is null or the id
 * is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterNames
{

    public const string DataVersion = "qylv03";

    public static Dictionary<int, string> CharacterKeys;
    public static Dictionary<int, string> LocalizedPrices;

    public static void LoadLocalizedPrices()
    {
        // A fresh dictionary on each call means reloading replaces the old prices instead of
        // throwing on a duplicate Add; CharacterKeys must already be loaded, or reading its Count
        // throws.
        LocalizedPrices = new Dictionary<int, string>();

        // With the 27 keys from LoadCharacterKeys this gives (26 * 5) + 10 = 140, so ids 0 through
        // 139 are probed and the highest id, 131, is covered.
        int range = (int)((CharacterKeys.Count - 1) * 5f) + 10;

        string price;

        for (int i = 0; i < range; i++)
        {
            if (CharacterKeys.ContainsKey(i))
            {
                // Whatever string InAppManager returns is stored as is, so a key with no price
                // still gets an entry.
                price = InAppManager.Instance.GetLocalizedPrice(CharacterKeys[i]);                
                LocalizedPrices.Add(i, price);
            }
        }
    }

    /// <summary>
    /// Returns "error" when prices are not loaded or the id is unknown.
    /// </summary>
    public static string GetLocalizedPrice(int index)
    {
        if(LocalizedPrices != null)
        {
            if(LocalizedPrices.ContainsKey(index))
            {
                return LocalizedPrices[index];
            }
        }
        return "error";
    }

    /// <summary>
    /// Uses the same null-map and unknown-id fallback as GetLocalizedPrice.
    /// </summary>
    public static string GetCharacterKey(int index)
    {
        if(CharacterKeys != null)
        {
            if (CharacterKeys.ContainsKey(index))
            {
                return CharacterKeys[index];
            }
        }
        return "error";
    }

    public static void LoadCharacterKeys()
    {
        // Rebuilding the map lets this run more than once without duplicate-key exceptions.
        CharacterKeys = new Dictionary<int, string>();
        // Ids follow tens plus 0 or 1; a new id above the bound in LoadLocalizedPrices would never
        // get a price.
        CharacterKeys.Add(1, "ch_anty");
        CharacterKeys.Add(10, "ch_sakura");
        CharacterKeys.Add(11, "ch_kenshin");
        CharacterKeys.Add(20, "ch_nicky");
        CharacterKeys.Add(21, "ch_jimmy");
        CharacterKeys.Add(30, "ch_emma");
        CharacterKeys.Add(31, "ch_william");
        CharacterKeys.Add(40, "ch_sofia");
        CharacterKeys.Add(41, "ch_david");
        CharacterKeys.Add(50, "ch_mei");
        CharacterKeys.Add(51, "ch_mao");
        CharacterKeys.Add(60, "ch_lola");
        CharacterKeys.Add(61, "ch_hugo");
        CharacterKeys.Add(70, "ch_molly");
        CharacterKeys.Add(71, "ch_murphy");
        CharacterKeys.Add(80, "ch_coco");
        CharacterKeys.Add(81, "ch_spaky");
        CharacterKeys.Add(90, "ch_daisy");
        CharacterKeys.Add(91, "ch_bailley");
        CharacterKeys.Add(100, "ch_tasha");
        CharacterKeys.Add(101, "ch_barney");
        CharacterKeys.Add(110, "ch_sandy");
        CharacterKeys.Add(111, "ch_jake");
        CharacterKeys.Add(120, "ch_luna");
        CharacterKeys.Add(121, "ch_felix");
        CharacterKeys.Add(130, "ch_merry");
        CharacterKeys.Add(131, "ch_rudolph");

    }
}
