/*
 * Holds the rewards from a redemption: counts for coins, diamonds, keys and energy, plus lists of
 * items, characters, wands and wings. ToString turns it into display text with one line per
 * reward. Counts are listed only when above zero and lists only when present and non-empty. The
 * order is coins, diamonds, keys, energy, items, characters, wands, wings. Each list entry formats
 * its own line through its ToString, looking its name up by code in CMGameConstant.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;

public class RedeemList
{
    /// <summary>
    /// One redeemed item, shown by its looked-up name and count, for example a count of 3 as "name
    /// x3".
    /// </summary>
    public class Item
    {
        public int ItemCode;
        public int ItemCount;

        public Item()
        {
        }

        public override string ToString()
        {
            string itemName = CMGameConstant.ItemCode.ItemNameByCode(this.ItemCode);
            return string.Format("{0} x{1}", itemName, this.ItemCount);
        }
    }

    /// <summary>
    /// A redeemed character; a positive ValueDiamonds means it was automatically exchanged for that
    /// many diamonds, and ToString says so instead of showing x1.
    /// </summary>
    public class UserChar
    {
        public int CharCode;
        public int ValueDiamonds;

        public UserChar()
        {
        }

        public override string ToString()
        {
            // The character name is wrapped in a label meaning character, with the name in
            // parentheses.
            string charName = string.Format("人物({0})", CMGameConstant.CharacterCode.CharNameByCode(this.CharCode));
            if (this.ValueDiamonds > 0)
            {
                return string.Format("{0} (自动兑换成钻石 x{1})", charName, this.ValueDiamonds);
            }
            else
            {
                return string.Format("{0} x1", charName);
            }
        }
    }

    /// <summary>
    /// A redeemed wand, shown either as x1 or, when ValueDiamonds is positive, with the diamonds it
    /// was exchanged for.
    /// </summary>
    public class UserWand
    {
        public int WandCode;
        public int ValueDiamonds;

        public UserWand()
        {
        }

        public override string ToString()
        {
            string wandName = CMGameConstant.WandCode.WandNameByCode(this.WandCode);
            if (this.ValueDiamonds > 0)
            {
                return string.Format("{0} (自动兑换成钻石 x{1})", wandName, this.ValueDiamonds);
            }
            else
            {
                return string.Format("{0} x1", wandName);
            }
        }
    }

    /// <summary>
    /// A redeemed wing, named by its class text followed by its wing name.
    /// </summary>
    public class UserWing
    {
        public int WingCode;
        /// <summary>
        /// Defaults to class 1 when the data does not set it.
        /// </summary>
        public int WingClass = 1;
        public int ValueDiamonds;

        public UserWing()
        {
        }

        public override string ToString()
        {
            string wingName = CMGameConstant.WingsCode.WingNameByCode(this.WingCode);
            string wingClass = CMGameConstant.WingsClass.WingClassNameByClass(this.WingClass);
            if (this.ValueDiamonds > 0)
            {
                return string.Format("{0}{1} (自动兑换成钻石 x{2})", wingClass, wingName, this.ValueDiamonds);
            }
            else
            {
                return string.Format("{0}{1} x1", wingClass, wingName);
            }
        }
    }

    public int DiaCount;
    public int CoinCount;
    public int KeyCount;
    public int EnergyCount;
    public List<Item> Items;
    public List<UserChar> UserChars;
    public List<UserWand> UserWands;
    public List<UserWing> UserWings;

    public RedeemList()
    {

    }

    public override string ToString()
    {
        // Every line appended ends with a newline, so the result ends with one; with nothing to
        // list, the result is an empty string.
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        // Zero or negative counts are left out entirely; for example, CoinCount 50 with all else
        // zero yields just one coin line reading x50.
        if (this.CoinCount > 0)
        {
            sb.AppendFormat("硬币 x{0}\n", this.CoinCount);
        }
        if (this.DiaCount > 0)
        {
            sb.AppendFormat("钻石 x{0}\n", this.DiaCount);
        }
        if (this.KeyCount > 0)
        {
            sb.AppendFormat("钥匙 x{0}\n", this.KeyCount);
        }
        if (this.EnergyCount > 0)
        {
            sb.AppendFormat("体力 x{0}\n", this.EnergyCount);
        }
        // Null lists are treated the same as empty ones and add no lines.
        if (this.Items != null && this.Items.Count > 0)
        {
            foreach (Item item in this.Items)
            {
                sb.Append(item.ToString());
                sb.Append("\n");
            }
        }

        if (this.UserChars != null && this.UserChars.Count > 0)
        {
            foreach (UserChar userChar in this.UserChars)
            {
                sb.Append(userChar.ToString());
                sb.Append("\n");
            }
        }

        if (this.UserWands != null && this.UserWands.Count > 0)
        {
            foreach (UserWand userWand in this.UserWands)
            {
                sb.Append(userWand.ToString());
                sb.Append("\n");
            }
        }

        if (this.UserWings != null && this.UserWings.Count > 0)
        {
            foreach (UserWing userWing in this.UserWings)
            {
                sb.Append(userWing.ToString());
                sb.Append("\n");
            }
        }

        return sb.ToString();
    }
}
