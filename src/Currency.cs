/*
 * Currencies. Balance holds Golds, the gold the player owns (data that grants gold names it).
 * Prices and icons use GOLD, CRYSTAL_EGG, REAL (store money) and ADS (watched videos). The names
 * are the text of currency attributes in the XML data.
 */
public enum Currency
{
    Golds,
    GOLD,
    CRYSTAL_EGG,
    REAL,
    ADS
}
