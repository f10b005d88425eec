/*
 * A single achievement: identity, localisation keys, icon, a completed flag and a Trigger that
 * watches game logic. The Trigger is created in the constructor and configured in unSerialize, so
 * unSerialize must run before startListen. startListen and stopListen only forward to the trigger.
 * The completed flag changes only through setCompleted.
 */
using ni.game.logic;
using ni.serialization;
using ni.utils.str;

namespace ni.game.achievements
{
    public class Achieve : ISerializable
    {
        private Trigger myTrigger;
        private string myId;
        private string myNameKey;
        private string myDescriptionKey;
        private Str myIcon;
        private bool myIsCompleted;

        public Achieve(LogicManager logicManager)
        {
            // The trigger exists from construction, so startListen and stopListen never see a null
            // trigger.
            this.myTrigger = new Trigger(logicManager);
        }

        public void setCompleted(bool isCompleted)
        {
            this.myIsCompleted = isCompleted;
        }

        public bool getCompleted()
        {
            return this.myIsCompleted;
        }

        public string getId()
        {
            return this.myId;
        }
        
        public string getNameKey()
        {
            return this.myNameKey;
        }
        
        public string getDescriptionKey()
        {
            return this.myDescriptionKey;
        }

        public Str getIcon()
        {
            return this.myIcon;
        }

        public void startListen()
        {
            this.myTrigger.startListen();
        }

        public void stopListen()
        {
            this.myTrigger.stopListen();
        }

        public void serialize(JsonSerializer serializer)
        {
        }

        public void unSerialize(JsonSerializer serializer)
        {
            myId = serializer.getString("id");
            myNameKey = serializer.getString("nameKey");
            myDescriptionKey = serializer.getString("descriptionKey");
            myIcon = serializer.getStr("icon");
            myTrigger.unSerialize(serializer.getObject("trigger"));
            // Must follow the read of myId, so the trigger is parameterised with this
            // achievement's id and not null.
            myTrigger.setParameter(this.myId);
        }
    }
}
