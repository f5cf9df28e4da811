/*
 * Per-user data: whether the user controls a team, which device and device ID they use, their
 * country, competition and team selection indices, and their side and kit. ToString lists the
 * control, side and device fields but not the selection.
 */
using Entities;
using Others;
using States.Player;
using UnityEngine;
using UnityEngine.UI;
using Others.Enums;

namespace Managers
{
    public class UserController
    {
        public bool isControllingTeam;
        public ControllingDevice controllingDevice;
        public int deviceID;
        // SELECT TEAM INFO
        public int selectedCountry;
        public int selectedCompetition;
        public int selectedTeam;
        public Side side;
        public Kit selectedTeamKit;



        public UserController()
        {
        }

        public override string ToString()
        {
            return "\nIs Controlling Team : " + isControllingTeam
                + "\nSide : " + side
                + "\nControlling Device :" + controllingDevice
                + "\nControlling Device ID : " + deviceID;
        }
    }
}
