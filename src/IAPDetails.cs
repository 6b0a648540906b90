/*
 * Holds a fixed table of store product identifiers and their USD prices and answers price lookups
 * from it. The table is filled on the first lookup rather than at startup, and every query goes
 * from the public wrapper to the private lookup. Identifiers come in base and discounted pairs,
 * for example gempack2 at 9.99 and its offer variant at 4.99.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPDetails : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances share one table and it survives scene loads. It starts empty and is
    /// filled once by PopulateDictionary.
    /// </summary>
    static Dictionary<string, double> InAppItems = new Dictionary<string, double>();

     /// <summary>
     /// Dictionary.Add throws ArgumentException on a repeated key. Each identifier may therefore
     /// appear only once here, and this method must run only while the table is empty, because a
     /// second call would fail on its first entry.
     /// </summary>
     static void PopulateDictionary() {
        InAppItems.Add("ironkill.gempack0", 1.99);
        InAppItems.Add("ironkill.gempack0offer", 0.99);
        InAppItems.Add("ironkill.gempack7", 1.99);
        InAppItems.Add("ironkill.gempack7offer", 0.99);
        InAppItems.Add("ironkill.gempack1", 4.99);
        InAppItems.Add("ironkill.gempack1offer", 1.99);
        InAppItems.Add("ironkill.gempack2", 9.99);
        InAppItems.Add("ironkill.gempack2offer", 4.99);
        InAppItems.Add("ironkill.gempack3", 19.99);
        InAppItems.Add("ironkill.gempack3offer", 9.99);
        InAppItems.Add("ironkill.gempack4", 49.99);
        InAppItems.Add("ironkill.gempack4vgp1", 24.99);
        InAppItems.Add("ironkill.gempack5", 99.99);
        InAppItems.Add("ironkill.gempack5offer", 49.99);
        InAppItems.Add("ironkill.healthbuff1", 1.99);
        InAppItems.Add("ironkill.healthbuff1vgp1", 0.99);
        InAppItems.Add("ironkill.labuff1", 1.99);
        InAppItems.Add("ironkill.labuff1vgp1", 0.99);
        InAppItems.Add("ironkill.habuff1", 1.99);
        InAppItems.Add("ironkill.habuff1vgp1", 0.99);
        InAppItems.Add("ironkill.girobotapack1", 9.99);
        InAppItems.Add("ironkill.girobotaofferpack", 2.99);
        InAppItems.Add("ironkill.girobotbpack", 19.99);
        InAppItems.Add("ironkill.girobotbofferpack", 5.99);
        InAppItems.Add("ironkill.giirobotapack", 29.99);
        InAppItems.Add("ironkill.giirobotaofferpack", 8.99);
        InAppItems.Add("ironkill.giirobotbpack", 49.99);
        InAppItems.Add("ironkill.giirobotbofferpack", 14.99);
        InAppItems.Add("ironkill.girobotbpacknew", 6.99);
        InAppItems.Add("ironkill.girobotbofferpacknew", 4.99);
        InAppItems.Add("ironkill.giirobotapacknew", 13.99);
        InAppItems.Add("ironkill.giirobotaofferpacknew", 9.99);
        InAppItems.Add("ironkill.giirobotbpacknew", 14.99);
        InAppItems.Add("ironkill.giirobotbofferpacknew", 10.99);
        InAppItems.Add("ironkill.goldpack0", 1.99);
        InAppItems.Add("ironkill.goldpack0offer", 0.99);
        InAppItems.Add("ironkill.goldpack7", 1.99);
        InAppItems.Add("ironkill.goldpack7offer", 0.99);
        InAppItems.Add("ironkill.goldpack1", 4.99);
        InAppItems.Add("ironkill.goldpack1offer", 1.99);
        InAppItems.Add("ironkill.goldpack2", 9.99);
        InAppItems.Add("ironkill.goldpack2offer", 4.99);
        InAppItems.Add("ironkill.goldpack3", 19.99);
        InAppItems.Add("ironkill.goldpack3offer", 9.99);
        InAppItems.Add("ironkill.goldpack4", 49.99);
        InAppItems.Add("ironkill.goldpack4offer", 24.99);
        InAppItems.Add("ironkill.goldpack5", 99.99);
        InAppItems.Add("ironkill.goldpack5offer", 49.99);
        InAppItems.Add("ironkill.girobotapropack", 7.99);
        InAppItems.Add("ironkill.girobotaproofferpack", 5.99);
        InAppItems.Add("ironkill.girobotbpropack", 9.99);
        InAppItems.Add("ironkill.girobotbproofferpack", 6.99);
        InAppItems.Add("ironkill.giirobotapropack", 16.99);
        InAppItems.Add("ironkill.giirobotaproofferpack", 11.99);
        InAppItems.Add("ironkill.giirobotbpropack", 17.99);
        InAppItems.Add("ironkill.giirobotbproofferpack", 12.99);
        InAppItems.Add("ironkill.starterpack", 9.99);
        InAppItems.Add("ironkill.starterpackoffer", 3.99);
        InAppItems.Add("ironkill.christmaspack2015", 39.99);
        InAppItems.Add("ironkill.christmaspack2015offer", 9.99);
        InAppItems.Add("ironkill.goldpack8", 9.99);
        InAppItems.Add("ironkill.goldpack8offer", 4.99);
        InAppItems.Add("ironkill.gempack8", 9.99);
        InAppItems.Add("ironkill.gempack8offer", 4.99);
        InAppItems.Add("ironkill.dynamicrobotpack", 9.99);
    }

    static double _GetPriceinUSD(string id)
    {
        // The empty-table check is the only guard against filling the table twice. A lookup for a
        // missing id never adds an entry, so after the first call Count stays above zero.
        if (InAppItems.Count > 0) {

        } else {
            PopulateDictionary();
        }
        // An unknown identifier returns 0 instead of throwing, so a misspelled id is priced at
        // 0.00 and cannot be told apart from a free item.
        if (InAppItems.ContainsKey(id)) {
            return InAppItems[id];
        }
        return 0;
    }

    /// <summary>
    /// Public entry point; every lookup shares the same static table, which is filled on first use.
    /// </summary>
    public static double GetPriceinUSD(string id)
    {
        return _GetPriceinUSD(id);
    }
}
