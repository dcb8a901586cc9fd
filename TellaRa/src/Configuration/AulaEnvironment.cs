/*
 * Lists deployment environments: PROD is 0, and each later name is one higher.
 */
namespace TellaRa.Configuration;
public enum AulaEnvironment
{
    PROD = 0,
    PREPROD,
    HOTFIX,
    TEST1,
    TEST3,
    DEV1,
    DEV3,
    DEV11,
    DEV21,
    DEV22,
    DEV31,
    DEV32,
    CI
}
