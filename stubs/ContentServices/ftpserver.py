# Replacement for the content library's online servers: their FTP side, pyftpdlib (Debian's
# python3-pyftpdlib) serving the store's files folder, read-only, to the accounts given.
# Mono's FtpWebRequest asks SIZE before it sets a transfer type, which pyftpdlib refuses in ASCII
# mode; the files are sent unchanged, so SIZE answers their size in bytes in either mode.
# usage: python3 ftpserver.py <address> <port> <folder> <user>:<password> [<user>:<password> ...]
import sys

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class ContentFTPHandler(FTPHandler):
    def ftp_SIZE(self, path):
        current_type = self._current_type
        self._current_type = 'i'
        try:
            return FTPHandler.ftp_SIZE(self, path)
        finally:
            self._current_type = current_type


if __name__ == '__main__':
    address, port, folder = sys.argv[1:4]
    authorizer = DummyAuthorizer()
    for account in sys.argv[4:]:
        user, password = account.split(':', 1)
        authorizer.add_user(user, password, folder, perm='elr')
    ContentFTPHandler.authorizer = authorizer
    FTPServer((address, int(port)), ContentFTPHandler).serve_forever()
