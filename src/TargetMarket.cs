/*
 * Store the build is made for.
 */
public enum TargetMarket
{
    GOOGLE,
    AMAZON,
    IOS
}
