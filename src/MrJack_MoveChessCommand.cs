    /*
     * Records one chess move between two map cells as a command. Execute asks the destination cell
     * to run its detective identity check. Undo moves nothing locally; it sends a cancel_move room
     * message with the piece's kind as an integer and both cells' map numbers.
     */
    using LitJson;
    using UnityEngine;

    public class MrJack_MoveChessCommand : ICommand
    {
        private GameObject _movedChess;
        private Transform _startMapTransform;
        private Transform _endMapTransform;

        public MrJack_MoveChessCommand(GameObject movedChess, Transform startMapTransform, Transform endMapTransform)
        {
            _movedChess = movedChess;
            _startMapTransform = startMapTransform;
            _endMapTransform = endMapTransform;
        }


        public void Execute()
        {
            _endMapTransform.GetComponent<MrJack_MapUnit>().WhetherDetectiveCheckIdentity();
        }

        public void Undo()
        {
            SendCancelMessage();
        }

        private void SendCancelMessage()
        {
            var msg = new JsonData();
            msg["action"] = "cancel_move";
            // The enum is cast to int so the JSON value is a number.
            msg["move_chess"] = (int) _movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind;
            msg["start_num"] = _startMapTransform.GetComponent<MrJack_MapUnit>()._mapNumber;
            msg["end_num"] = _endMapTransform.GetComponent<MrJack_MapUnit>()._mapNumber;

            NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(msg);
        }
    }
