namespace Altavan.Library
{
    /// <summary>
    /// The resellers whose branding the add-in can carry.
    /// </summary>
    public enum PartnersE
    {
        ALTAVAN,
        CGSALLC,
        PRITEVO,
        JALNOTIX,
        GARVERIX,
        FENLENO,
        PPIGROUP,
        ZENVELIA,
        LOGO,
        BELVEVIK,
        BRALEMEX,
        SOLVEMEX,
        EEI,
        INITIAL,
        MANGED,
        ALBENIX,
        WELLETRA,
        VELNERIX,
        TORNELOR,
        KOBI
    }
}
