/*
 * Exercises the helpers in the Extensions namespace. The tests cover null-or-empty checks and
 * appending, MinBy's tie and empty cases, and ForEach with an index. They check that First and
 * Single put a hint in their error messages, that DistinctBy keeps first occurrences, that
 * SequenceEqual uses a custom comparison and checks length, and how In tests membership.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelnoLin.Fundamentals.UI.Controls.Extensions;
using Xunit;

namespace VelnoLin.Fundamentals.UI.Controls.Tests
{
    // MinBy, DistinctBy and Append are called as static methods: as extensions they clash with
    // System.Linq's.
    public class IEnumerableExtensionsTests
    {
        [Fact]
        public void ExtensionsQueryAndExtendASequence()
        {
            int[] numbers = { 5, 3, 8 };

            // A null array counts as empty instead of throwing.
            Assert.True(((int[])null).IsNullOrEmpty());
            Assert.True(new int[0].IsNullOrEmpty());
            Assert.True(numbers.IsNotNullOrEmpty());
            // The new element goes at the end: { 5, 3, 8 } becomes { 5, 3, 8, 1 }.
            Assert.Equal(new[] { 5, 3, 8, 1 }, IEnumerableExtensions.Append(numbers, 1));
            Assert.Equal(3, IEnumerableExtensions.MinBy(numbers, n => n));
            // The string is only a hint; the tests below show it heading the exception message.
            Assert.Equal(5, numbers.First("numbers"));
            // Wraps a single object as a one-element sequence.
            Assert.Equal(new[] { "x" }, "x".AsEnumerable());
        }

        [Fact]
        public void MinByKeepsTheFirstOfEqualKeysAndThrowsOnAnEmptySequence()
        {
            var items = new[] { ("a", 2), ("b", 1), ("c", 1) };

            // Keys are 2, 1, 1; "b" and "c" tie at 1, and "b" wins because it comes first.
            Assert.Equal("b", IEnumerableExtensions.MinBy(items, i => i.Item2).Item1);
            // An empty source has no minimum, so MinBy throws instead of returning a default.
            Assert.Throws<InvalidOperationException>(() => IEnumerableExtensions.MinBy(new int[0], n => n));
        }

        [Fact]
        public void ForEachPassesTheIndexAndRefusesANullAction()
        {
            var seen = new List<string>();
            var source = new[] { "a", "b" };

            // The index is zero-based, so "a" gets 0 and "b" gets 1.
            var returned = source.ForEach((item, i) => seen.Add(item + i));

            Assert.Equal(new[] { "a0", "b1" }, seen);
            // ForEach returns the same instance it was called on.
            Assert.Same(source, returned);
            // Assert.Throws matches the exact type, so a null action must raise ArgumentException
            // itself.
            Assert.Throws<ArgumentException>(() => source.ForEach((Action<string, int>)null));
        }

        [Fact]
        public void FirstAndSingleWithAHintThrowOnEmptyAndTooMany()
        {
            var empty = new string[0];

            // First throws on an empty source, and its message starts with the hint.
            var firstEmpty = Assert.Throws<InvalidOperationException>(() => empty.First("hint"));
            var singleEmpty = Assert.Throws<InvalidOperationException>(() => empty.Single("hint"));
            // Single throws both when there are no elements and when there is more than one.
            var singleMany = Assert.Throws<InvalidOperationException>(() => new[] { "a", "b" }.Single("hint"));

            Assert.StartsWith("hint", firstEmpty.Message);
            Assert.StartsWith("hint", singleEmpty.Message);
            Assert.Contains("more than one", singleMany.Message);
            // A single element is returned as it is.
            Assert.Equal("a", new[] { "a" }.Single("hint"));
        }

        [Fact]
        public void DistinctByKeepsTheFirstOfEachKey()
        {
            var words = new[] { "apple", "avocado", "banana", "blueberry", "cherry" };

            // The keys are a, a, b, b, c; only the first word for each initial stays, in its
            // original order.
            Assert.Equal(new[] { "apple", "banana", "cherry" }, IEnumerableExtensions.DistinctBy(words, w => w[0]));
        }

        [Fact]
        public void SequenceEqualUsesTheFunctionAndChecksLength()
        {
            var lower = new[] { "a", "b" };
            Func<string, string, bool> ignoreCase = (x, y) => string.Equals(x, y, StringComparison.OrdinalIgnoreCase);

            // The function compares elements pair by pair, so "a" matches "A" and "b" matches "B".
            Assert.True(lower.SequenceEqual(new[] { "A", "B" }, ignoreCase));
            // Lengths differ, so the result is false even though the common prefix matches.
            Assert.False(lower.SequenceEqual(new[] { "A" }, ignoreCase));
            // Order matters: "a" is compared with "B" first.
            Assert.False(lower.SequenceEqual(new[] { "B", "A" }, ignoreCase));
        }

        [Fact]
        public void InTellsWhetherTheElementIsAmongTheOthers()
        {
            // Returns true if the value equals any of the listed arguments.
            Assert.True(3.In(1, 2, 3));
            Assert.False("d".In("a", "b"));
        }
    }
}
