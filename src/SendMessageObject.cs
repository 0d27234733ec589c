/*
 * Holds four target and method-name pairs, so each SendMessage variant can forward a call by name
 * to its own target. A variant does nothing when its target is unassigned.
 */
using UnityEngine;
using Obfuscator.Attribute;

public class SendMessageObject : MonoBehaviour 
{
		public GameObject _target;
		public string _method;

		public GameObject _target_2;
		public string _method_2;

		public GameObject _target_3;
		public string _method_3;
		
		public GameObject _target_4;
		public string _method_4;

		[DoNotRename]
		public void SendMessage() {
			// With the default options, Unity logs an error if no component on the target has a
			// method named _method.
			if(_target != null) _target.SendMessage(_method);
		}

		[DoNotRename]
		public void SendMessage_2() {
			if(_target_2 != null) _target_2.SendMessage(_method_2);
		}

		[DoNotRename]
		public void SendMessage_3() {
			if(_target_3 != null) _target_3.SendMessage(_method_3);
		}

		[DoNotRename]
		public void SendMessage_4() {
			if(_target_4 != null) _target_4.SendMessage(_method_4);
		}
}
