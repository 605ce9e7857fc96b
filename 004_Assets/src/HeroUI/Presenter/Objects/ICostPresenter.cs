/*
 * A resource amount used as a cost, with substitution data. HasHCConversion, HCAmount and
 * MissingGold are writable, unlike every other member here.
 */
namespace HeroUI.Presenter.Objects
{
    public interface ICostPresenter : IResourcePresenter
    {
        bool Substitutable { get; }
        bool CostsZero { get; }
        string LocalizedCost { get; }
        bool HasHCConversion { get; set; }
        int HCAmount { get; set; }
        int MissingGold { get; set; }
    }
}
