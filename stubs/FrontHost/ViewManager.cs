// Stand-in host: the dialogs that the plugins open, answered from the scenario's answers.
using System.Collections.Generic;
using Brarovo.Front.Api.UI;
using Newtonsoft.Json.Linq;

namespace FrontHost
{
    public class ViewManager
    {
        private readonly Queue<JToken> answers;
        private readonly System.Action<string> print;

        public ViewManager(Queue<JToken> answers, System.Action<string> print)
        {
            this.answers = answers;
            this.print = print;
        }

        /// <summary>The answer is the chosen item's text; null or no answer cancels.</summary>
        public int ShowChooserPopup(string title, List<string> items, int selectedIndex, ButtonWidth buttonWidth)
        {
            var answer = Next();
            int index = answer == null ? -1 : items.IndexOf((string)answer);
            print($"[host] chooser '{title}' [{string.Join(", ", items)}]: {(index < 0 ? "cancelled" : items[index])}");
            return index;
        }

        private JToken Next()
        {
            lock (answers)
            {
                return answers.Count > 0 ? answers.Dequeue() : null;
            }
        }
    }
}
