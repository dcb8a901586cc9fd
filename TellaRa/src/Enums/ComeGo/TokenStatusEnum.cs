/*
 * Token states with fixed numbers, Used 0, NotUsed 1 and Expired 2, so default(TokenStatusEnum) is
 * Used.
 */
namespace TellaRa.Enums.ComeGo;

public enum TokenStatusEnum
{
    Used = 0,
    NotUsed = 1,
    Expired = 2
}
