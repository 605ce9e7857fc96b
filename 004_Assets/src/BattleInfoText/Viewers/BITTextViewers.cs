namespace BattleInfoText.Viewers
{
    using BattleInfoText.Types;

    // The viewers of the battle's info texts that BITSystem's prefabs hold, one per kind of info (by renderer key):
    // each sets its label from the info.

    // "UnitDamage"
    public class BITDamageViewer : BITInfoViewer<BITDamageInfo>
    {
        public UILabel Label;

        public override void Show(BITDamageInfo info)
        {
            Label.text = info.DamageString;
        }
    }

    // "UnitCritDamage"
    public class BITCritDamageViewer : BITInfoViewer<BITCritDamageInfo>
    {
        public UILabel Label;

        public override void Show(BITCritDamageInfo info)
        {
            // Crit prefix and damage string, joined by one space.
            Label.text = info.CritPrefix + " " + info.DamageString;
        }
    }

    // "GenericBonusDamage"
    public class BITBonusDamageViewer : BITInfoViewer<BITBonusDamageInfo>
    {
        public UILabel Label;

        public override void Show(BITBonusDamageInfo info)
        {
            // The bonus name, then its amount with the same formatting as plain damage.
            Label.text = info.Text + " " + info.DamageString;
        }
    }

    // "GenericIconText", "UnitRuleText", "PortraitXPText", "PortraitStacksize"
    public class BITGenericIconTextViewer : BITInfoViewer<BITGenericIconTextInfo>
    {
        public UILabel Label;

        public override void Show(BITGenericIconTextInfo info)
        {
            // Only the text is set here; the info's icon is not used by this viewer.
            Label.text = info.Text;
        }
    }
}
