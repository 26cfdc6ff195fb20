/*
 * Checks that UserStory turns a lower-case state name into a colour through both of its
 * constructors. It also checks that the task collection it is given is kept as the same instance
 * and split into Planned, InProgress and Done lists by exact, case-sensitive state.
 */
using System.Collections.ObjectModel;
using navigation.Data;
using Xunit;

namespace Security.Tests
{
    public class UserStoryTests
    {
        /// <summary>
        /// The "Done" row expects null, so the state lookup is case-sensitive and an unknown state
        /// yields no colour.
        /// </summary>
        [Theory]
        [InlineData("planned", "Red")]
        [InlineData("inprogress", "Yellow")]
        [InlineData("done", "Green")]
        [InlineData("Done", null)]
        public void StateMapsToColour(string state, string colour)
        {
            Assert.Equal(colour, new UserStory("story", state, "content").State);
            Assert.Equal(colour, new UserStory("story", state, "content", new ObservableCollection<Task>()).State);
        }

        [Fact]
        public void TasksAreSortedByExactState()
        {
            var tasks = new ObservableCollection<Task>
            {
                new Task("a", "", "Planned"),
                new Task("b", "", "InProgress"),
                new Task("c", "", "Done"),
                new Task("d", "", "done"),
            };

            var story = new UserStory("story", "planned", "content", tasks);

            Assert.Same(tasks, story.TaskList);
            Assert.Equal(new[] { tasks[0] }, story.Planned);
            Assert.Equal(new[] { tasks[1] }, story.InProgress);
            Assert.Equal(new[] { tasks[2] }, story.Done);
        }
    }
}
