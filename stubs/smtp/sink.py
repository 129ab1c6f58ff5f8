"""Stand-in for a mail server: an aiosmtpd handler that prints each message as a mail client would
show it (quoted-printable and HTML entities decoded), so a mailed link in .run/smtp.log opens as is."""
import email
import html


class Sink:
    async def handle_DATA(self, server, session, envelope):
        message = email.message_from_bytes(envelope.content)
        print("---------- MESSAGE FOLLOWS ----------")
        print(f"From: {message['From']}\nTo: {message['To']}\nSubject: {message['Subject']}\n")
        for part in message.walk():
            if not part.is_multipart():
                print(html.unescape(part.get_payload(decode=True).decode(part.get_content_charset() or "utf-8")))
        print("------------ END MESSAGE ------------", flush=True)
        return "250 OK"
