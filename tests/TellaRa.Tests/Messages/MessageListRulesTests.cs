/*
 * Checks that the message list reports an edit only between StartEditingMessage and
 * EndEditingMessage, and only for text that differs from the message being edited.
 */
using TellaRa.ViewModels.MessageThreads;

namespace TellaRa.Tests.Messages;

public class MessageListRulesTests
{
    [Fact]
    public void AMessageCountsAsEditedOnlyWhileEditedAndWithOtherText()
    {
        var list = new MessageListViewModel(new ThreadSubscriptionInfoViewModel(), null);
        // Before editing starts, even differing text counts as unedited.
        Assert.False(list.HasMessageBeenEdited("changed"));

        list.StartEditingMessage(new MessageViewModel { Id = "1", Text = "hello" });
        Assert.False(list.HasMessageBeenEdited("hello"));
        Assert.True(list.HasMessageBeenEdited("hello again"));

        list.EndEditingMessage();
        Assert.False(list.IsEditingMessage);
        Assert.False(list.HasMessageBeenEdited("hello again"));
    }
}
