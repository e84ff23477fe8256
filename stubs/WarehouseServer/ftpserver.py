# Replacement for the document warehouse service: its FTP side, pyftpdlib (Debian's
# python3-pyftpdlib) serving the warehouse's files folder to one user, with write access.
# Mono's FtpWebRequest asks SIZE before it sets a transfer type, which pyftpdlib refuses in ASCII
# mode; the files are sent unchanged, so SIZE answers their size in bytes in either mode.
# usage: python3 ftpserver.py <address> <port> <user> <password> <folder>
import sys

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class WarehouseFTPHandler(FTPHandler):
    def ftp_SIZE(self, path):
        current_type = self._current_type
        self._current_type = 'i'
        try:
            return FTPHandler.ftp_SIZE(self, path)
        finally:
            self._current_type = current_type


if __name__ == '__main__':
    address, port, user, password, folder = sys.argv[1:6]
    authorizer = DummyAuthorizer()
    authorizer.add_user(user, password, folder, perm='elradfmw')
    WarehouseFTPHandler.authorizer = authorizer
    FTPServer((address, int(port)), WarehouseFTPHandler).serve_forever()
