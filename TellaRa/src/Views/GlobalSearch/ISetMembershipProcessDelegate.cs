/*
 * Single callback reporting that membership was set and a group fetched, identified by the group's
 * index.
 */
namespace TellaRa.Views.GlobalSearch;

public interface ISetMembershipProcessDelegate
{
    void OnSetMembershipAndGetGroupSuccessfully(int groupIndex);
}
